/*
 * Awake stores the component in the static Instance. Each public method plays or stops one of five
 * serialized particle systems: the charge effect has separate start and stop calls, while the jump
 * dust, stomp dust and left and right sparks are only played.
 */
using UnityEngine;

/// <summary>
/// Scene singleton that plays the player's particle effects: charge, jump and stomp dust, wall sparks.
/// </summary>
public class MyParticleCharSystem : MonoBehaviour
{
    public static MyParticleCharSystem Instance;
    [SerializeField] ParticleSystem _ChargeEffect;
    [SerializeField] ParticleSystem _OnJumpEffect;
    [SerializeField] ParticleSystem _OnStompEffect;
    [SerializeField] ParticleSystem _SparkLeft;
    [SerializeField] ParticleSystem _SparkRight;

    private void Awake()
    {
        Instance = this;
    }
    public void ActivateChargeEffect()
    {
        _ChargeEffect.Play();
    }
    public void DesactivateChargeEffect()
    {
        _ChargeEffect.Stop();
    }
    public void SpawnOnJumpEffect()
    {
        _OnJumpEffect.Play();
    }
    public void SpawnOnStompEffect()
    {
        _OnStompEffect.Play();
    }
    public void SpawnParticleEffectSparkLeft()
    {
        _SparkLeft.Play();
    }
    public void SpawnParticleEffectSparkRight()
    {
        _SparkRight.Play();
    }
}
