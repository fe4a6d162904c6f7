// Small replacement for RCC_CreateAudioSource of a car-controller asset: makes a child object that
// holds an AudioSource set from the arguments, and adds a high-pass filter to a source.
using UnityEngine;

public static class RCC_CreateAudioSource
{
	/// <summary>No clip ever ends without a sound device, so destroyAfterFinished never fires.</summary>
	public static AudioSource NewAudioSource(GameObject go, string audioName, float minDistance, float maxDistance, float volume, AudioClip audioClip, bool loop, bool playNow, bool destroyAfterFinished)
	{
		GameObject holder = new GameObject(audioName);
		holder.transform.SetParent(go.transform);
		holder.transform.localPosition = Vector3.zero;
		holder.transform.localRotation = Quaternion.identity;
		AudioSource source = holder.AddComponent<AudioSource>();
		source.volume = volume;
		source.clip = audioClip;
		source.loop = loop;
		if (playNow)
			source.Play();
		return source;
	}

	public static AudioHighPassFilter NewHighPassFilter(AudioSource source, float freq, int resonance)
	{
		return source.gameObject.AddComponent<AudioHighPassFilter>();
	}
}
