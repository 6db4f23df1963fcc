/*
 * Draws a wind fan. The fan sprite spins every frame, and small particles travel along the chain
 * of wind tiles that WindFanLogic collected in WindFanWind. Five particles per wind tile are
 * created on the first Update. Each one moves from the fan, or from the previous tile, to its
 * target tile, then advances. After the last tile it jumps back to the fan with a new random
 * offset, speed and size. GameobjectNumberRef holds each particle's state. The particles are
 * destroyed when the fan falls or is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    public class WindFanUI : BallBaseUI
    {
        public SpriteRenderer MainSprite;
        public SpriteRenderer Fan;
        public GameObject WindEffectPrefab;
        List<GameobjectNumberRef> WindEffectList;

        public override void OnCreate()
        {
            // Removes the particles when the fan falls; the event's arguments are ignored.
            logicBase.OnFallEvent += (counter, y, onfinish)=> { DestroyWind(); };
            transform.localScale = GraphicHelper.GetScaleToBallSize(MainSprite.sprite);
            base.OnCreate();
        }

        void Update()
        {
            // Spins the fan 900 degrees per second around z.
            Fan.transform.localEulerAngles += Vector3.forward * 900 * Time.deltaTime;

            AnimateWind();
        }

        void AnimateWind()
        {
            // Built on the first frame, so WindFanWind must already be filled. After DestroyWind
            // the list is empty rather than null, so no particles are created again.
            if (WindEffectList == null)
                CreateWindEffect();


            // i is the particle's target index in WindFanWind. Once it equals Count, the particle
            // has passed the last tile and restarts at the fan.
            for (int i = 0; i < WindEffectList.Count; i++)
            {
                //Reset to start point
                if (WindEffectList[i].i == GetBase().WindFanWind.Count)
                {
                    WindEffectList[i].i = 0;
                    WindEffectList[i].Randomize();
                    WindEffectList[i].obj.transform.position = transform.position + WindEffectList[i].offset;
                }

                // Index 0 starts at the fan itself; later segments start at the previous wind
                // tile.
                Vector3 fromPos = WindEffectList[i].i == 0 ? transform.position : GetBase().WindFanWind[WindEffectList[i].i - 1].CurrentTile.GetWorldPosition();
                Vector3 toPos = GetBase().WindFanWind[WindEffectList[i].i].CurrentTile.GetWorldPosition();

                Vector3 offset = WindEffectList[i].offset;
                fromPos += offset;
                toPos += offset;

                // speed is seconds per segment; with speed 0.2 a hop takes 0.2 s. On the frame
                // normalize reaches 1 the particle is not moved, it only advances its index.
                WindEffectList[i].normalize += Time.deltaTime / WindEffectList[i].speed;
                if (WindEffectList[i].normalize >= 1)
                {
                    WindEffectList[i].normalize = 0;
                    WindEffectList[i].i++;
                }
                else
                {
                    WindEffectList[i].obj.transform.position = Vector3.Lerp(fromPos, toPos, WindEffectList[i].normalize);
                }
            }
        }

        void CreateWindEffect()
        {
            WindEffectList = new List<GameobjectNumberRef>();

            int group = 5;

            // Particle group j starts with target j, so the particles begin spread along the
            // chain. A chain of 3 tiles gives 15 particles, five starting at each index. An empty
            // chain creates none.
            for (int j = 0; j < GetBase().WindFanWind.Count; j++)
            {
                for (int i = 0; i < group; i++)
                {
                    WindEffectList.Add(new GameobjectNumberRef(Instantiate(WindEffectPrefab), j));
                }
            }
        }

        WindFanLogic GetBase()
        {
            return logicBase as WindFanLogic;
        }

        public override void OnDestroyed(bool disableEvents, CounterByReferance counter)
        {
            DestroyWind();
            base.OnDestroyed(disableEvents, counter);
        }

        void DestroyWind()
        {
            // Safe to call before any particle exists. It leaves an empty list, which also stops
            // AnimateWind from rebuilding.
            if (WindEffectList == null)
                WindEffectList = new List<GameobjectNumberRef>();
            for (int i = 0; i < WindEffectList.Count; i++)
            {
                Destroy(WindEffectList[i].obj);
            }
            WindEffectList.Clear();
        }
    }

    /// <summary>
    /// Movement state of one wind particle: target index, positional offset, progress within the
    /// current segment, and seconds per segment.
    /// </summary>
    public class GameobjectNumberRef
    {
        public GameObject obj;
        public int i;
        public Vector3 offset;
        public float normalize;
        public float speed;

        public GameobjectNumberRef(GameObject obj, int i)
        {
            this.obj = obj;
            this.i = i;
            this.Randomize();
            obj.SetActive(true);
        }

        public void Randomize()
        {
            // Speed from 0.1 to 0.3 s per segment, scale from 0.05 to 0.12, and offset within half
            // a ball radius on x and y, with z 0.
            speed = UnityEngine.Random.Range(0.1f,0.3f);
            obj.transform.localScale = Vector3.one * UnityEngine.Random.Range(0.05f, 0.12f);
            float offsetRange = GameGrid.instance.BallRadius * 0.5f;
            offset = new Vector3(UnityEngine.Random.Range(-offsetRange, offsetRange), UnityEngine.Random.Range(-offsetRange, offsetRange));
        }
    }
}
