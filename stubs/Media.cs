// Stand-in for the Unity engine's animation and audio, not the real engine: nothing is drawn, and the speaker is standard output.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class AnimationClip : Object {
		public float length;
	}

	public class AnimationState {
		public string name;
		internal AnimationClip clip;
	}

	// Its states enumerate in the order the clips were added.
	public class Animation : Component, IEnumerable {
		public WrapMode wrapMode;
		private readonly List<AnimationState> states = new List<AnimationState>();
		private string playing;

		public void AddClip(AnimationClip clip, string newName) {
			states.Add(new AnimationState { name = newName, clip = clip });
		}

		public void Play(string animation) {
			playing = animation;
		}

		public void Stop() {
			playing = null;
		}

		public bool IsPlaying(string animation) {
			return playing == animation;
		}

		public AnimationClip GetClip(string animation) {
			return states.Find(state => state.name == animation).clip;
		}

		public IEnumerator GetEnumerator() {
			return states.GetEnumerator();
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Component {
		public AudioClip clip;
		public bool loop;

		public bool isPlaying { get; private set; }

		public void PlayOneShot(AudioClip oneShot) {
			Console.WriteLine("sound: " + oneShot.name);
		}

		public void Play() {
			isPlaying = true;
			PlayOneShot(clip);
		}

		public void Stop() {
			if (isPlaying) {
				Console.WriteLine("sound stopped: " + clip.name);
			}
			isPlaying = false;
		}
	}
}
