using System;
using DG.Tweening;
using UnityEngine;

[Serializable]
public class AnimationTween
{
    [SerializeField] private float speed = 1.0f;
    [SerializeField] private Animator animator;
    [SerializeField] private string stateName;
    
    private int stateHash;
    private float animationTime;
    private Tween tween;

    public float TweenTime => animationTime;

    public void Setup(Animator animator, string stateName)
    {
        this.animator = animator;
        this.stateName = stateName;
        
        Setup();
    }

    /// <summary>
    /// Must run before playing when animator and stateName come from the inspector; otherwise
    /// stateHash keeps its default.
    /// </summary>
    public void Setup()
    {
        stateHash = Animator.StringToHash(stateName);
    }

    public void PlayAnimationTween(float normalizedTime)
    {
        // Kill the previous tween so two tweens never drive animationTime at once.
        if (tween != null) tween.Kill();
        
        // Speed-based, so speed is normalized time per second: 0 to 1 at speed 2 takes 0.5 s.
        tween = DOTween.To(Getter, Setter, normalizedTime, speed).SetSpeedBased();
    }

    private float Getter()
    {
        return animationTime;
    }

    private void Setter(float x)
    {
        animationTime = x;
        // Layer -1 plays the state on the first layer that has it.
        animator.Play(stateHash, -1, animationTime);
    }
}
