/*
 * Holds one store product built from string fields. Numeric fields go through int.Parse, so
 * non-numeric text throws, and the discount label is formatted by GameManager.LANGUAGE.
 */
using UnityEngine;
using System;

public class Product {
	
	public bool enabled;
	public String id;
	public int nameId;
	public String name;
	public String icon;
	public int consumable;
	public String off;
	public String price;
	public String priceOld;
	
	public Product(String enabled, String id, String nameId, String name, String icon, String consumable, String off, String price = "N/A", String priceOld = ""){
		// "0" gives false and any other integer gives true.
		this.enabled = Convert.ToBoolean(int.Parse(enabled));
		this.id = id;
		this.nameId = int.Parse(nameId);
		this.name = name;
		this.icon = icon;
		this.consumable = int.Parse(consumable);
		
		if(GameManager.LANGUAGE == 1){
			this.off = "-"+off+"%";
		} else {
			this.off = off+"% off";
		}
		
		this.price = price;
		this.priceOld = priceOld;
	}
	
}
