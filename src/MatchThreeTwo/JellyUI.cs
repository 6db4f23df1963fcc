/*
 * Draws jelly. Init fits the jelly to a tile and starts an endless chain of idle animations. Each
 * link waits a random delay and plays a random idle clip that differs from the last one. It then
 * waits for that clip's length and starts the next link with a 3–7 second delay. Shake switches
 * the common animator between a shake state and an empty state. CreateFrom slides a newly spread
 * jelly from its source tile to its own tile in 0.1 s while it holds the shared counter.
 */
using UnityEngine;
using System.Collections;
using System;
namespace MatchThreeTwo
{
public class JellyUI : PlayObjectBaseUI
{
    public SpriteRenderer MainSprite;

    public Animator CommonMator;
    public Animator CharacterMator;

    public override void Init()
    {
        base.Init();
        this.transform.SetParent(Board.instance.BoardParent, false);
        this.transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1);
        gameObject.SetActive(true);
        StartCoroutine(IdleAnimationsLoop(UnityEngine.Random.Range(.1f, .5f), 0));
        
    }

    public void Shake(bool shake)
    {
        CommonMator.Play(shake ? "Shake3" : "empty");
    }

    private IEnumerator IdleAnimationsLoop(float delay, int lastAnimIndex)
    {
        yield return new WaitForSeconds(delay);

        int animIndex = lastAnimIndex;
        // The int Range excludes its maximum, so the pick is 1–3. The first call passes 0, so any
        // pick is accepted at once.
        while(animIndex == lastAnimIndex)
        {
            animIndex = UnityEngine.Random.Range(1, 4);
        }

        string animName = "idle" + animIndex;

        // The wait stays at 0 if the controller has no clip with that name.
        float animDuration = 0;
        foreach(AnimationClip clip in CharacterMator.runtimeAnimatorController.animationClips)
        {
            if (clip.name.Equals(animName))
            {
                animDuration = clip.length;
                break;
            }
        }

        CharacterMator.Play(animName);
        yield return new WaitForSeconds(animDuration);
        CharacterMator.StopPlayback();
        // A new coroutine is started for each link instead of looping. The chain ends when Unity
        // stops coroutines on deactivation or destruction.
        StartCoroutine(IdleAnimationsLoop(UnityEngine.Random.Range(3f,7f), animIndex));
    }

    public IEnumerator CreateFrom(Tile tile, CounterByReferance counter)
    {
        // The counter stays raised for the whole slide and is lowered only after the jelly reaches
        // its tile.
        counter.counter++;
        float startTime = Time.time;
        float normalize = 0;
        Vector3 endPos = GraphicHelper.GetPositionInBoardWorld(objectLogic.CurrentTile.GetX(), objectLogic.CurrentTile.GetY());
        const float time = .1f;
        Audio.instance.playSound("BlockBlast2-slicefruit", .05f);
        while (normalize < 1)
        {
            // For example, 0.05 s into the 0.1 s slide, normalize is 0.5 and the jelly sits
            // halfway.
            normalize = (Time.time - startTime) / time;
            transform.position = Vector3.Lerp(tile.GetPosition(), endPos, normalize);
            yield return null;
        }
        // Lerp clamps t at 1, so the last frame already lands at endPos. This assignment makes the
        // final position certain.
        transform.position = endPos;
        counter.counter--;
    }
    public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
    {
        Audio.instance.playSound("BlockBlast2-slicefruit", .05f);
        base.OnHitEvent(data, counter);
    }
}
}
