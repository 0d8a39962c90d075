/*
 * Playback states of an audio item, with fixed numbers 0 to 6, from Loading to Sleeping.
 */
using UnityEngine;

public enum EAudioPlayState {
	 Loading = 0,
	 Ready = 1,
	 Playing = 2,
	 Pausing = 3,
	 Stoping=4,

	 InsideSleeping =5,
	 Sleeping=6,
}
