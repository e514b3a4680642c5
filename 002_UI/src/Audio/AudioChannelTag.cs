/*
 * Serializable clip table for one audio channel. GetSourceByTag returns the first clip whose tag
 * matches. None returns null silently; a missing tag also returns null and logs an exception
 * unless suppressException is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Audio
{
	[Serializable]
	public class AudioChannelTag
	{
		public EAudioChannel channel;
		public List<AudioClipTag> audioSourceTags;
		public bool suppressException;
		
		public AudioClip GetSourceByTag(EAudioEventTag tag)
		{
			if (tag == EAudioEventTag.None)
			{
				return null;
			}
			
			foreach(var a in audioSourceTags)
			{
				if (a.tag == tag)
					return a.clip;
			}
			
			if (!suppressException)
			{
				Debug.LogException(new System.Exception("[AudioChannelTag] No such clip in collection " + tag));
			}
			return null;
		}
	}
}
