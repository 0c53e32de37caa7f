/*
 * Empty component with no members; it only imports Game Center namespaces.
 */
using UnityEngine;

using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class GameCenterPlugin : MonoBehaviour {
}
