/*
 * Plays legacy animation clips on a map object in a loop, with a random pause after each clip.
 * Settings travel as one comma string: minTime, maxTime, a randomize flag "1" or "0", then clip
 * names. GetData writes this format and SetData reads it back. Update does nothing until SetData
 * has run; on first use it then attaches an Animation component and registers each named clip
 * loaded from resources.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class PlayAnimation : MapObjectDataInjection
{
    public List<string> animationsNames;
    public bool randomizeAnimationsNames;
    public float minTime;
    public float maxTime;

    public override string[] GetClips()
    {
        return animationsNames.ToArray();
    }

    public override string GetData()
    {
        List<string> datas = new List<string>{
            minTime.ToString(CultureInfo.InvariantCulture),
            maxTime.ToString(CultureInfo.InvariantCulture),
            randomizeAnimationsNames?"1":"0"
        };
        for (int i = 0; i < animationsNames.Count; i++)
        {
            datas.Add(animationsNames[i]);
        }
        string result = string.Empty;
        for (int i = 0; i < datas.Count; i++)
        {
            // Joins the values with commas. For example, min 1, max 3, no randomizing and clips a
            // and b give "1,3,0,a,b". A clip name that contains a comma would split into two names
            // when read back.
            result += (i > 0 ? "," : string.Empty) + datas[i];
        }
        return result;
    }

    private bool dataArrived;
    public override void SetData(string dataString)
    {
        string[] datas = dataString.Split(new char[] { ',' });
        minTime = float.Parse(datas[0], CultureInfo.InvariantCulture);
        maxTime = float.Parse(datas[1], CultureInfo.InvariantCulture);
        // Any value other than "1" counts as false.
        randomizeAnimationsNames = datas[2] == "1";
        // With fewer than four fields no clip names follow, so the existing list is kept and an
        // error is logged.
        if (datas.Length >= 4)
        {
            animationsNames = new List<string>();
            for (int i = 3; i < datas.Length; i++)
            {
                animationsNames.Add(datas[i]);
            }

            if (randomizeAnimationsNames)
            {
                List<string> animationsNames2 = new List<string>(animationsNames);
                animationsNames.Clear();
                // Moves one randomly drawn name at a time, giving a random order once at load;
                // playback then cycles through that fixed order.
                while (animationsNames2.Count > 0)
                {
                    int indexx = UnityEngine.Random.Range(0, animationsNames2.Count);
                    animationsNames.Add(animationsNames2[indexx]);
                    animationsNames2.RemoveAt(indexx);
                }
            }
        }
        else
        {
            Debug.LogError("error in animations from levels map creator");
        }
        dataArrived = true;
    }

    private Animation mator;
    float UdelayTime;
    float UanimDuration;
    int ULastAnimIndex = -1;
    void Update()
    {
        LoopU();
    }

    void LoopU()
    {
        if (!dataArrived)
        {
            return;
        }
        // Clips are registered only once, on the first frame after the data arrives.
        if (mator == null)
        {
            mator = GetComponent<Animation>();
            mator = mator == null ? gameObject.AddComponent<Animation>() : mator;
            for (int i = 0; i < animationsNames.Count; i++)
            {
                string animationK = animationsNames[i];
                AnimationClip clip = LevelsMapCreator.GetResource("MapAssets/objects_sprites_in_maps/" + animationK) as AnimationClip;
                clip.legacy = true;
                mator.AddClip(clip, animationK);
            }
        }
        // Pause phase: counts the random delay down before the next clip may start.
        if (this.UdelayTime > 0)
        {
            this.UdelayTime -= Time.deltaTime;
            return;
        }
        if (UdelayTime <= 0 && UanimDuration <= 0)
        {
            // Steps cyclically from the start value of -1; with 3 clips the order is 0, 1, 2, 0.
            ULastAnimIndex = (ULastAnimIndex + 1) % animationsNames.Count;
            string clipName = animationsNames[ULastAnimIndex];
            this.UanimDuration = mator.GetClip(clipName).length;
            mator.Play(clipName);
        }

        if (this.UanimDuration > 0)
        {
            this.UanimDuration -= Time.deltaTime;
            if (this.UanimDuration <= 0)
            {
                // When a clip finishes, a pause between minTime and maxTime is chosen before the
                // next one starts.
                this.UdelayTime = UnityEngine.Random.Range(minTime, maxTime);
            }
            return;
        }
    }
}
