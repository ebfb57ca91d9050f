using UnityEngine;

// Plays the indexed clip of effect_Sound on the object's AudioSource.
public class Effect_Sound : MonoBehaviour
{
	public AudioClip[] effect_Sound;

	public virtual void Effect_Sound_Play(int index, bool loop)
	{
		AudioSource audio = GetComponent<AudioSource>();
		audio.clip = effect_Sound[index];
		audio.loop = loop;
		audio.Play();
	}

	// Plays only when nothing is playing.
	public virtual void Effect_Sound_Play_isPlaying(int index, bool loop)
	{
		if (!GetComponent<AudioSource>().isPlaying)
			Effect_Sound_Play(index, loop);
	}

	public virtual void Effect_Sound_Stop()
	{
		GetComponent<AudioSource>().Stop();
	}
}
