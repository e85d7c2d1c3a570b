/*
 * Plays the player's jump, wall-hit and landing sounds from three serialized AudioSources. Awake
 * stores the component in the static Instance, so other scripts reach it there, and the latest
 * Awake wins.
 */
using UnityEngine;

/// <summary>
/// Scene singleton that plays the player's sounds.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;
    [SerializeField] AudioSource _PlayerJump;
    [SerializeField] AudioSource _PlayerWallHit;
    [SerializeField] AudioSource _PlayerLanding;

    private void Awake()
    {
        Instance = this;
    }
    public void PlayPlayerJump()
    {
        _PlayerJump.Play();
    }
    public void PlayPlayerWallHit()
    {
        _PlayerWallHit.Play();
    }
    public void PlayPlayerLanding()
    {
        _PlayerLanding.Play();
    }
}
