/*
 * Serializable pairing of one event tag with the clip it plays.
 */
using System;
using UnityEngine;


namespace Audio
{
	[Serializable]
	public class AudioClipTag
	{
		public EAudioEventTag tag;
		public AudioClip clip;
	}
}
