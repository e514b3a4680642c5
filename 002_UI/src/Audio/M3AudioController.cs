/*
 * Static entry point for game sound. After Init, callers name an event tag, and the controller
 * looks up the clip for the target channel in the AudioContainer and plays it through the NorleTia
 * audio system. Button clicks and view changes are hooked to add a default tap sound and to switch
 * background music. A counter is shared between the event methods and the click handler, so an
 * explicitly played event replaces the tap sound for that click.
 */
using NorleTia.Audio;
using M3;
using Model;
using UnityEngine;


namespace Audio
{
	public static class M3AudioController
	{
		static IGameModel s_gameModel;

		static AudioContainer s_container;

		/// <summary>
		/// Counts PlayEvent and PlayEventParallel calls since the last button click. The
		/// late-update click handler plays the tap sound only while this is still zero.
		/// </summary>
		private static int _eventPlayCounter;
		
		/// <summary>
		/// isInited tests only the container, so the first call with a non-null container is the
		/// one that sticks. Click and view-change hooks are attached only when a game model is
		/// given.
		/// </summary>
		public static void Init(IGameModel gameModel, AudioContainer container)
		{
			if (isInited)
				return;
			
			s_gameModel = gameModel;
			if (s_gameModel != null)
			{
				UICamera.onClick += OnClick;
				s_gameModel.viewController.OnCurrentViewChanged += OnViewChanged;
			}
			s_container = container;
			_audioSystemImplementation = new CPAudioSystemImplementation();
			AudioSystem<EAudioChannel>.Init(_audioSystemImplementation);
		}
		
		static bool isInited => s_container != null;

		public static NorleTia.Audio.IChannel musicChannel =>
			AudioSystem<EAudioChannel>.channelsCollection.GetChannel(EAudioChannel.Background);

		public static NorleTia.Audio.IChannel eventChannel =>
			AudioSystem<EAudioChannel>.channelsCollection.GetChannel(EAudioChannel.Event);

		public static NorleTia.Audio.IChannel eventOptionalChannel =>
			AudioSystem<EAudioChannel>.channelsCollection.GetChannel(EAudioChannel.EventOptional);

		private static CPAudioSystemImplementation _audioSystemImplementation;
		
		class CPAudioSystemImplementation : AudioSystemImplementation<EAudioChannel>
		{
			/// <summary>
			/// Marks Background as the only music channel for the audio system.
			/// </summary>
			public override bool IsMusicChannel(EAudioChannel tag) 
			{
				return tag == EAudioChannel.Background;
			}
		}
		
		/// <summary>
		/// Both settings read and write the implementation that Init creates, so Init must run
		/// before they are used.
		/// </summary>
		public static bool musicOn
		{
			get => _audioSystemImplementation.userAudioSettings.musicOn;
			set => _audioSystemImplementation.userAudioSettings.musicOn = value;
		}

		public static bool audioEffectsOn
		{
			get => _audioSystemImplementation.userAudioSettings.soundOn;
			set => _audioSystemImplementation.userAudioSettings.soundOn = value;
		}
		
		/// <summary>
		/// Looped play on the optional event channel; like PlayEventDelayed, it does not increment
		/// the counter that suppresses the click tap sound.
		/// </summary>
		public static void PlayEventOptionalLooped(EAudioEventTag eventTag)
		{
			TryPlaySound(EAudioChannel.EventOptional, eventTag, true);
		}
		
		/// <summary>
		/// Incrementing the counter means a button click handled before the next late update plays
		/// this event instead of the default MenuTap.
		/// </summary>
		public static void PlayEvent(EAudioEventTag eventTag)
		{
			_eventPlayCounter ++;
			TryPlaySound(EAudioChannel.Event, eventTag, false);
		}

		/// <summary>
		/// Same as PlayEvent but with the FallInAndMixWithDelay behaviour.
		/// </summary>
		public static void PlayEventParallel(EAudioEventTag eventTag)
		{
			_eventPlayCounter ++;
			TryPlaySound(EAudioChannel.Event, eventTag, false, 0, NewSoundBehaviour.FallInAndMixWithDelay);
		}

		public static void PlayEventDelayed(EAudioEventTag eventTag, float delay)
		{
			TryPlaySound(EAudioChannel.Event, eventTag, false, delay);
		}

		/// <summary>
		/// Each failure returns early. A None tag is ignored silently, while a missing Init,
		/// missing channel data or missing clip only logs a warning. The volume argument overwrites
		/// the channel's masterVolume on every play; events use the default of 1 and background
		/// music uses 0.25.
		/// </summary>
		static void TryPlaySound(
			EAudioChannel channelTag, 
			EAudioEventTag eventTag, 
			bool loop,
			float delay = 0f,
			NewSoundBehaviour beh = NewSoundBehaviour.Mix,
			float volume = 1f)
		{
			if (eventTag == EAudioEventTag.None)
			{
				return;
			}
			if (!isInited)
			{
				Debug.LogWarningFormat("[CPAudioController] not inited: {0} {1}", channelTag, eventTag);
				return;
			}
			var data = s_container.GetChannelContent(channelTag);
			if (data == null)
			{
				Debug.LogWarningFormat("[CPAudioController] null  channel data: {0} {1}", channelTag, eventTag);
				return;
			}
			var clip = data.GetSourceByTag(eventTag);
			if (clip == null)
			{
				Debug.LogWarningFormat("[CPAudioController] null  clip: {0} {1}", channelTag, eventTag);
				return;
			}

			var channel = AudioSystem<EAudioChannel>.channelsCollection.GetChannel(channelTag);
			channel.masterVolume = volume;
			channel.Play(clip, beh, loop, delay);
		}

		/// <summary>
		/// Only objects with UIButton, UIEventTrigger or UIButtonScale count as clicks. Removing
		/// the handler before adding it keeps at most one late-update subscription, however many
		/// clicks arrive.
		/// </summary>
		private static void OnClick(GameObject go)
		{
			if (go.GetComponent<UIButton>() != null || go.GetComponent<UIEventTrigger>() != null || go.GetComponent<UIButtonScale>() != null)
			{
				_eventPlayCounter = 0;
				SingletonBehaviour<EventDispatcher>.instance.OnLateUpdate -= OnLateUpdateGlobalClickHandler;
				SingletonBehaviour<EventDispatcher>.instance.OnLateUpdate += OnLateUpdateGlobalClickHandler;
			}
		}

		/// <summary>
		/// One-shot: the handler unsubscribes itself first, then plays MenuTap only if no counted
		/// event was played since the click.
		/// </summary>
		private static void OnLateUpdateGlobalClickHandler()
		{
			SingletonBehaviour<EventDispatcher>.instance.OnLateUpdate -= OnLateUpdateGlobalClickHandler;
			if (_eventPlayCounter > 0)
				return;
			TryPlaySound(EAudioChannel.Event, EAudioEventTag.MenuTap, false);
		}

		/// <summary>
		/// Starts looping music at volume 0.25 for the main menu and battle views; other views
		/// leave the current music playing.
		/// </summary>
		private static void OnViewChanged(GameViews previousView, GameViews newView)
		{
			if (newView == GameViews.MainMenu)
			{
				TryPlaySound(EAudioChannel.Background, EAudioEventTag.MainMenu, true, 0f, NewSoundBehaviour.Mix, 0.25f);
			}
			else if (newView == GameViews.Battle)
			{
				TryPlaySound(EAudioChannel.Background, EAudioEventTag.Battle, true, 0f,NewSoundBehaviour.Mix, 0.25f);
			}
		}
	}
}
