/*
 * Lists three walker modes, Once, Loop and PingPong, with implicit values zero to two.
 */
using UnityEngine;

public enum SplineWalkerMode {
	Once,
	Loop,
	PingPong
}
