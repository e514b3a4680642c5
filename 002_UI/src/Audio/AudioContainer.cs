/*
 * ScriptableObject asset holding the per-channel clip tables plus a debugMusic list.
 * GetChannelContent returns the first entry for the channel, or logs an exception and returns
 * null.
 */
using System.Collections.Generic;

using UnityEngine;


namespace Audio
{
	[CreateAssetMenu(fileName = "AudioContainer", menuName = "M3/AudioContainer")]
	public class AudioContainer : ScriptableObject
	{
		public List<AudioChannelTag> content;
		public List<AudioClip> debugMusic;
		
		public AudioChannelTag GetChannelContent(EAudioChannel channel)
		{
			foreach(var a in content)
			{
				if (a.channel == channel)
					return a;
			}
			Debug.LogException(new System.Exception("[AudioContainer] No such channel in container " + channel));
			return null;
		}
	}
}
