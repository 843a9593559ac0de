// Stand-in for the NGUI UI plug-in: the game's own animation interface, built here because the modified TweenRotation implements it (src/ManagedAnimation.cs is the same file, left out of Game.csproj).
using UnityEngine;

/// <summary>
/// Callers may leave out rate, and then it is 1.
/// </summary>
public delegate void AnimationChangeDelegate(string name, float rate = 1f);

public interface IManagedAnimation
{
    bool should_be_managed{get;}
    void animate();
    void init();
};
