/*
 * Holds one clip for each game sound and plays it on request, reached through the static
 * SharedController, which returns the first instance to wake. Every method except the move pair
 * passes its clip to PlayOneShot on the object's first AudioSource, so those sounds can overlap.
 * PlayGoatMove and StopGoatMove drive the looping clip on the separate source that Awake adds, so
 * Awake must have run before either is called, since moveSource is null until then.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour {
	public AudioClip goatMoveSound;
	public AudioClip animalSound;
	public AudioClip animals20Sound;
	public AudioClip animals60Sound;
	public AudioClip arrowRainSound;
	public AudioClip audienceSound;
	public AudioClip boltClip;
	public AudioClip brazierSound;
	public AudioClip breathFireSound;
	public AudioClip bucketSound;
	public AudioClip carHitClip;
	public AudioClip cartSound;
	public AudioClip crateSound;
	public AudioClip fallingLeavesClip;
	public AudioClip femaleSound;
	public AudioClip fenceSound;
	public AudioClip flowerSound;
	public AudioClip horseSound;
	public AudioClip metalSound;
	public AudioClip shroomSound;
	public AudioClip tableSound;
	public AudioClip treeSound;
	public AudioClip wallSound;
	public AudioClip waterSound;
	public AudioClip woodSound;
	
	/// <summary>
	/// Set by the first SoundManager to wake and kept while it lives; a later one takes over only
	/// once the held one compares equal to null.
	/// </summary>
	private static SoundManager sharedInstance;
	private AudioSource moveSource;
	
	void Awake() {
		if (sharedInstance == null) {
			sharedInstance = this;
		}
		
		// One-shots play on the scene's AudioSource, the move loop on its own.
		moveSource = gameObject.AddComponent<AudioSource>();
	}
	
	public static SoundManager SharedController() {
		return sharedInstance;
	}
	
	/// <summary>
	/// Play on a source that is already playing restarts the loop from its beginning rather than
	/// adding a second copy.
	/// </summary>
	public void PlayGoatMove() {
		moveSource.clip = goatMoveSound;
		moveSource.loop = true;
		moveSource.Play();
	}
	
	/// <summary>
	/// Stops only the move source, leaving one-shots on the other source playing.
	/// </summary>
	public void StopGoatMove() {
		moveSource.Stop();
	}
	
	public void PlayAnimalSound() {
		audio.PlayOneShot(animalSound);
	}
	
	public void PlayAnimals20Sound() {
		audio.PlayOneShot(animals20Sound);
	}
	
	public void PlayAnimals60Sound() {
		audio.PlayOneShot(animals60Sound);
	}
	
	public void PlayArrowRainSound() {
		audio.PlayOneShot(arrowRainSound);
	}
	
	public void PlayAudienceSound() {
		audio.PlayOneShot(audienceSound);
	}
	
	public void PlayBoltClip() {
		audio.PlayOneShot(boltClip);
	}
	
	public void PlayBrazierSound() {
		audio.PlayOneShot(brazierSound);
	}
	
	public void PlayBreathFireSound() {
		audio.PlayOneShot(breathFireSound);
	}
	
	public void PlayBucketSound() {
		audio.PlayOneShot(bucketSound);
	}
	
	public void PlayCarHitClip() {
		audio.PlayOneShot(carHitClip);
	}
	
	public void PlayCartSound() {
		audio.PlayOneShot(cartSound);
	}
	
	public void PlayCrateSound() {
		audio.PlayOneShot(crateSound);
	}
	
	public void PlayFallingLeavesClip() {
		audio.PlayOneShot(fallingLeavesClip);
	}
	
	public void PlayFemaleSound() {
		audio.PlayOneShot(femaleSound);
	}
	
	public void PlayFenceSound() {
		audio.PlayOneShot(fenceSound);
	}
	
	public void PlayFlowerSound() {
		audio.PlayOneShot(flowerSound);
	}
	
	public void PlayHorseSound() {
		audio.PlayOneShot(horseSound);
	}
	
	public void PlayMetalSound() {
		audio.PlayOneShot(metalSound);
	}
	
	public void PlayShroomSound() {
		audio.PlayOneShot(shroomSound);
	}
	
	public void PlayTableSound() {
		audio.PlayOneShot(tableSound);
	}
	
	public void PlayTreeSound() {
		audio.PlayOneShot(treeSound);
	}
	
	public void PlayWallSound() {
		audio.PlayOneShot(wallSound);
	}
	
	public void PlayWaterSound() {
		audio.PlayOneShot(waterSound);
	}
	
	public void PlayWoodSound() {
		audio.PlayOneShot(woodSound);
	}
}
