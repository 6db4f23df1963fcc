/*
 * Draws a color-destroy beam from a source tile to a target tile, and moves objects along a curved
 * path. RunEffect places the beam at the source and, unless only caching, starts RunEffectArm.
 * RunEffectArm waits its delay and drops out if the target has no main object or its pending hit
 * does not come from this source. Otherwise it grows and shrinks a stretched arm through a cloned
 * material, while particles, sounds and a wobble of the target's pieces follow the same clock.
 * Timings come from the largest distance in the batch, so beams with different delays end
 * together. CurveLerp flies an object along a sine-bent arc and keeps a static pool of effect
 * objects keyed by Main and Sub.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

namespace MatchThreeTwo
{
    public class ColorDestroyEffect : MonoBehaviour
    {
        public Vector3 source, target;
        public GameObject partPrefab;
        /// <summary>
        /// Template for the arm's material; RunEffectArm clones it once per component so each beam
        /// carries its own shader values.
        /// </summary>
        public Material originmat;
        Material clonemat;
        public Vector3 offSet;
        /// <summary>
        /// Parts per world unit of beam length.
        /// </summary>
        public int partsAmount = 10;
        /// <summary>
        /// Segment sprites used by RunEffectC, indexed up to the part count, so it must hold at
        /// least that many.
        /// </summary>
        List<SpriteRenderer> parts = new List<SpriteRenderer>();
        /// <summary>
        /// Added to the source-to-target heading; with 270 the object's local y axis points from
        /// source toward target, which is the axis the arm and parts are laid along.
        /// </summary>
        public float offsetParentAngel = 270;
        /// <summary>
        /// Share of a beam's own travel time after which it is fully grown; 0.8 with a 0.46 s
        /// travel means full length at about 0.37 s.
        /// </summary>
        public float fillRate = 0.8f;
        /// <summary>
        /// Largest sideways offset one noise point can add in RunEffectC, before damping.
        /// </summary>
        float noiseStreangth = 0.15f;
        public float noiseSpeeds = 3;
        int noiseParts = 50;

        /// <summary>
        /// Seconds of travel per world unit of distance, shared by all instances.
        /// </summary>
        public static float speed = 0.23f;
        /// <summary>
        /// Fraction of the longest beam's travel time left at the end for hiding.
        /// </summary>
        public static float hidePrecent = 0.2f;

        /// <summary>
        /// Runs 20 lightning instances through RunEffect with onlyCache set, which only positions
        /// them and starts no coroutine, then deactivates them all after the loop.
        /// </summary>
        public static void CacheLightningEffect()
        {
            //cache for performance
            List<GameObject> lightneings = new List<GameObject>();
            for (int i = 0; i < 20; i++)
            {
                GameObject l = ReferanceHandler.Get(ReferanceHandler.instance.Lightning);
                l.SetActive(true);
                ColorDestroyEffect le = l.GetComponent<ColorDestroyEffect>();
                // Tiles (0,0) and (8,8) only give two real positions to place each instance; no
                // animation runs.
                le.RunEffect(Board.GetTile(0, 0, false), Board.GetTile(8, 8, false), 1, 1, 0, 1, true);
                lightneings.Add(l);
            }
            for (int i = 0; i < lightneings.Count; i++)
            {
                lightneings[i].SetActive(false);
            }
        }
        public void RunEffect(Tile sourceTile, Tile targetTile,float duration, float largestDistance, float delay, float maxDelay, bool onlyCache)
        {
            transform.localPosition = sourceTile.transform.position;
            transform.localEulerAngles = Vector3.zero;
            

            float distance = Vector3.Distance(sourceTile.transform.position, targetTile.transform.position);
            // One more part than partsAmount times distance: 10 over 2.5 units gives (int)25 + 1 =
            // 26.
            int currentMaxParts = (int)(partsAmount * distance)+1;

            // With onlyCache the object is placed but stays idle.
            if (!onlyCache) 
                StartCoroutine(RunEffectArm(sourceTile,targetTile, duration,largestDistance, delay, maxDelay, currentMaxParts));




        }

        /// <summary>
        /// Segmented variant: lays parts along the local y axis from source to target and jitters
        /// them sideways with moving noise points. It reveals them from the source outward, hides
        /// them from the target end back, and links consecutive parts into a chain.
        /// </summary>
        IEnumerator RunEffectC(Tile sourceTile, Tile targetTile,float durationnn, float largestDistance, float delay, float maxDelay,int currentMaxParts)
        {
            bool hitParticleShow =false;
            //idle particles
            GameObject IdleParticle = null;



            Vector3 startPosition = sourceTile.transform.position;
            Vector3 endPosition = targetTile.transform.position;
            float localDistance = Vector3.Distance(startPosition, endPosition);

            float duration = localDistance * speed;
            // Each beam waits its own delay, and subtracting it here makes every beam end at
            // largestDistance*speed + maxDelay after launch. E.g. largestDistance 4, delay 0.1,
            // maxDelay 0.3: largestDuration 1.12, hideTime 0.936, so hiding starts at normalize
            // about 0.836.
            float largestDuration = largestDistance * speed - delay + maxDelay;
            float hideTime = largestDistance * speed * (1-hidePrecent) - delay + maxDelay;
            float myHidePrecent = hideTime / largestDuration;
            float growPrecent = duration * fillRate;

            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            //Play Sound
            AudioSource soundEffect = Audio.instance.playSound("BlockBlast2-Beam",0.25f);


            // Stops without animating when the target has nothing left to hit.
            if (targetTile.GetMainObject() == null)
            {
                 this.gameObject.SetActive(false);
                yield break; // exit routine
            }

            // Also stops when the target's pending hit does not come from this source tile, so
            // only the beam that caused the hit is drawn.
            if (targetTile.pendingHitData.parent.hitData == null || targetTile.pendingHitData.parent.hitData.tile != sourceTile)
            {
                this.gameObject.SetActive(false);
                yield break; // exit routine
            }


            float startTime = Time.time;
            float normalize = 0;

            float noiseSpeed = duration * noiseSpeeds;
            float noiseStrength = noiseStreangth;

            List<Noise> noises = new List<Noise>();

            int noisePFullParts = (int)(noiseParts * (localDistance/1.0f))+1;
            // Points start evenly spaced along the beam and alternate in sign, so neighbouring
            // bumps push opposite ways.
            for (int i = 0; i < noiseParts; i++)
            {
                Noise n = new Noise();
                n.position = new Vector3(0, ((float)i / noiseParts) * localDistance, 0);
                n.forceX = UnityEngine.Random.Range(0, noiseStrength) *((i%2==1)?-1 : 1);
                n.speed = noiseSpeed;
                noises.Add(n);
                
            }
            
            float partSize = parts[0].bounds.size.y;
            for (int i = 0; i < currentMaxParts; i++)
            {
                // Rescales each part so its height equals one gap, localDistance /
                // currentMaxParts, using part 0's rendered height as reference.
                parts[i].transform.localScale = parts[i].transform.localScale * (localDistance/ currentMaxParts) / (partSize);
            }

            float refScaleX = parts[0].transform.localScale.x;
            while (normalize < 1)
            {
                // normalize is clamped to 1, so the last frame draws the fully hidden state before
                // the loop ends.
                normalize = (Time.time - startTime) / largestDuration;
                normalize = normalize > 1 ? 1 : normalize;

                int noiseCount = noises.Count;
                for (int i = 0; i < noiseCount; i++)
                {
                    Noise n = noises[i];
                    // Noise points drift toward the target at noiseSpeed units per second and wrap
                    // back to the source past the end.
                    n.position = n.position + (Vector3.up * n.speed * Time.deltaTime);
                    if (n.position.y > localDistance)
                    {
                        n.position = Vector3.zero;
                    }
                }

                

                for (int i = 0; i < currentMaxParts; i++)
                {
                    bool show = false;
                    Vector3 localPosition = Vector3.zero;
                    Transform pTransform = parts[i].transform;

                    //check show
                    float reachToGrowCalc = ((duration / largestDuration) * growPrecent);
                    // A part shows once grow progress reaches its fraction along the beam; the
                    // last part is never shown and only marks the end point for the linking pass.
                    show = (normalize / reachToGrowCalc) >= ((float)i / currentMaxParts) && i!=currentMaxParts-1;

                    //find position
                    localPosition.y = localDistance * ((float)i / currentMaxParts);

                    //if reach
                    if (normalize / reachToGrowCalc > 0.9f && IdleParticle == null)
                    {
                        IdleParticle = ReferanceHandler.Get(ReferanceHandler.instance.LightningItemHitIdleParticle);
                        IdleParticle.SetActive(true);
                        IdleParticle.transform.position = endPosition;
                        
                    }


                    for (int j = 0; j < noiseCount; j++)
                    {
                        Noise n = noises[j];

                        float xABS = (localPosition.x < 0) ? localPosition.x * (-1) : localPosition.x;
                        float yN = localPosition.y < n.position.y ? n.position.y - localPosition.y : localPosition.y - n.position.y;
                        // Each noise point in range adds a triangular bump. It is full forceX at
                        // the point and shrinks by one per unit of y distance, less the x already
                        // accumulated. It adds nothing once that distance reaches |forceX|.
                        bool inRange = n.forceX > 0 ? yN - xABS < n.forceX : yN - xABS < n.forceX*(-1);
                        if (inRange)
                        {
                            float x = 0;
                            if (n.forceX > 0)
                            {
                                x = n.forceX - (yN - xABS);
                            }
                            else
                            {
                                x = n.forceX + (yN - xABS);
                            }

                            // Damping reaches 1 at normalize 0.7 (1 - 0.2*1.5), after which the
                            // beam is straight.
                            float growRate = normalize / (1-hidePrecent * 1.5f);
                            growRate = normalize < 0 ? 0 : growRate;
                            growRate = growRate > 1 ? 1 : growRate;

                            x = x * (1 - growRate);
                            localPosition.x = localPosition.x + x ;
                        }
                    }

                    //if it's hiding
                    if (normalize > myHidePrecent){
                        // The hit particle, the idle-particle swap and the destroy sound happen
                        // once, on the first frame past the hide point.
                        if (!hitParticleShow)
                        {
                            hitParticleShow = true;
                            GameObject hitP = ReferanceHandler.Get(ReferanceHandler.instance.LightningItemHitParticle);
                            hitP.SetActive(true);
                            hitP.transform.position = endPosition;
                            if (IdleParticle != null)
                                IdleParticle.SetActive(false);
                            Audio.instance.playSound("BlockBlast2-2ColorDestroy",0.15f);

                           
                        }

                        float normalizeHide = (normalize - myHidePrecent) / (1 - myHidePrecent);
                        normalizeHide = normalizeHide > 1 ? 1 : normalizeHide;
                        // Hiding runs from the target end back: at normalizeHide 0.25, parts with
                        // i/currentMaxParts of 0.75 or more are hidden.
                        float localCalcHide = 1 - (float)i / (currentMaxParts);
                        if (localCalcHide <= normalizeHide)
                        {
                            show = false;
                            
                            // The beam sound stops the first time any part hides.
                            if(soundEffect!=null)
                            {
                                soundEffect.Stop();
                                soundEffect = null;
                            }
                        }

                        

                        
                    }

                    //finalize
                    pTransform.gameObject.SetActive(show);
                    pTransform.localPosition = localPosition;
                }

                // Rotation is cleared first so local positions and bounds are measured unrotated;
                // the heading is set again after the loop.
                this.transform.localEulerAngles = Vector3.zero;
                // Turns each part into a link: centered between its point and the next, stretched
                // to their distance and rotated to face the next point.
                for (int i = 0; i < currentMaxParts-1; i++)
                {
                    Transform transform = parts[i].transform;
                    Vector3 startPart = transform.localPosition;
                    Vector3 endPart = parts[i + 1].transform.localPosition;

                    Vector3 center = startPart + ((endPart-startPart) * 0.5f);

                    transform.localPosition = center;
                    transform.localScale = transform.localScale * Vector3.Distance(startPart, endPart) / parts[i].bounds.size.y;
                    transform.localEulerAngles = offSet + new Vector3(0,0, AngleBetweenVector2(startPart, endPart));


                    if(this.transform.localScale.x > refScaleX)
                    {
                        Vector3 scale = transform.localScale;
                        scale.x = refScaleX;
                        transform.localScale = scale;
                    }
                }
                float angel = AngleBetweenVector2(startPosition, endPosition);
                this.transform.localEulerAngles = new Vector3(0,0, angel + offsetParentAngel);
                yield return null;
            }
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Signed angle in degrees from the +x axis to the vector vec1→vec2. Vector2.Angle gives
        /// 0..180, and the sign is negative only when vec2 lies below vec1. E.g. (0,0)→(0,-1) gives
        /// -90; equal y counts as positive.
        /// </summary>
        public static float AngleBetweenVector2(Vector2 vec1, Vector2 vec2)
        {
            Vector2 diference = vec2 - vec1;
            float sign = (vec2.y < vec1.y) ? -1.0f : 1.0f;
            return Vector2.Angle(Vector2.right, diference) * sign;
        }

        /// <summary>
        /// Arm variant started by RunEffect: one sprite stretched from source to target, whose
        /// shader _VISIBILITY and _CURVE follow the grow and hide phases.
        /// </summary>
        IEnumerator RunEffectArm(Tile sourceTile, Tile targetTile, float durationnn, float largestDistance, float delay, float maxDelay,int currentMaxParts)
        {
            bool hitParticleShow = false;
            GameObject IdleParticle = null;

            Vector3 startPosition = sourceTile.transform.position;
            Vector3 endPosition = targetTile.transform.position;
            float distance = Vector3.Distance(startPosition, endPosition);

            float reach_duration = distance * speed;
            float largestDuration = largestDistance * speed - delay + maxDelay;
            float hideTime = largestDistance * speed * (1 - hidePrecent) - delay + maxDelay;
            float myHidePrecent = hideTime / largestDuration;
            // The grow point is a fraction of the shared clock: distance 2 with largestDuration
            // 1.12 gives 0.46/1.12*0.8 ≈ 0.33, so the arm is full about 0.37 s in.
            float growPrecent = (reach_duration / largestDuration) * fillRate;

            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            if (targetTile.GetMainObject() == null)
            {
                this.gameObject.SetActive(false);
                yield break; // exit routine
            }

            // Stops without sound when the target's pending hit chain, checked link by link for
            // null, does not point back to this source tile.
            if (targetTile.pendingHitData == null ||
                targetTile.pendingHitData.parent == null || 
                targetTile.pendingHitData.parent.hitData == null || 
                targetTile.pendingHitData.parent.hitData.tile != sourceTile)
            {
                this.gameObject.SetActive(false);
                yield break; // exit routine
            }
            //Play Sound
            AudioSource soundEffect = Audio.instance.playSound("BlockBlast2-Beam", 0.25f);
            Transform arm = this.transform.Find("arm");
            arm.gameObject.SetActive(true);
            SpriteRenderer arm_rend = arm.GetComponent<SpriteRenderer>();
            // The clone is made once and kept on this component, so later runs reuse it; each
            // clone gets a random _OFFSET_TIME between 0.01 and 1.
            if (clonemat == null)
            {
                clonemat = new Material(originmat);
                arm.GetComponent<SpriteRenderer>().material = clonemat;
                clonemat.SetFloat("_OFFSET_TIME", UnityEngine.Random.Range(0.01f,1f));
            }
            //show idle effect
            IdleParticle = ReferanceHandler.Get(ReferanceHandler.instance.LightningItemHitIdleParticle);
            ParticleSystem LightningArmStarsParticles = ReferanceHandler.Get(ReferanceHandler.instance.LightningArmStarsParticles).GetComponent<ParticleSystem>();
            IdleParticle.SetActive(true);
            IdleParticle.transform.position = endPosition;

            float hideStartPrecent = myHidePrecent;
            float time_no_hide = reach_duration - (reach_duration* myHidePrecent);
            float precent_no_hide = time_no_hide / reach_duration;

            float fullGrowPrecent = growPrecent;

            float startTime = Time.time;
            float normalize = 0;

            //object sacle change with time and touch
            List<Transform> playObjects = new List<Transform>();
            List<Vector3> playobjScale = new List<Vector3>();
            List<float> playobjRot = new List<float>();
            List<float> dirScale = new List<float>();
            List<float> dirRot = new List<float>();
            List<float> deltaRot = new List<float>();

            //if has chain dont do shit
            bool isChains = false;
            // Targets holding CHAINS or JAIL get no wobble and no touch notification, because
            // their pieces are never collected.
            for (int i = 0; i < targetTile.ObjectsInTile.Count; i++)
            {
                if(targetTile.ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.CHAINS || targetTile.ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.JAIL)
                {
                    isChains = true;
                }
            }

            // Records each piece's starting scale and z rotation so they can be restored, plus a
            // random starting direction for scale and for rotation.
            for (int i = 0; i < targetTile.ObjectsInTile.Count && !isChains; i++)
            {
                PlayObjectBaseUI playObjectBaseUI = targetTile.ObjectsInTile[i].GetUI();
                if (playObjectBaseUI!=null){
                    playObjects.Add(playObjectBaseUI.transform);
                    playobjScale.Add(playObjectBaseUI.transform.localScale);
                    playobjRot.Add(playObjectBaseUI.transform.localEulerAngles.z);
                    dirScale.Add(UnityEngine.Random.Range(0,2) == 1 ? -1 : 1);
                    dirRot.Add(UnityEngine.Random.Range(0, 2) == 1 ? -1 : 1);
                    deltaRot.Add(0);
                }
            }
            // Cleared after its first call, so pieces are touched once per beam.
            Action notifyTargetTile = delegate ()
            {
                for (int i = 0; i < targetTile.ObjectsInTile.Count && !isChains; i++)
                {
                    PlayObjectBaseUI playObjectBaseUI = targetTile.ObjectsInTile[i].GetUI();
                    if (playObjectBaseUI != null)
                    {
                        playObjectBaseUI.OnColorDestroyTouch();
                    }
                }
            };
            // Rotation swings between about ±5 degrees at 240 degrees per second. Scale flips
            // direction once x drifts more than 10% from its start, changing by twice the start x
            // per second.
            Action rotateTargetTile = delegate () {
                for (int i = 0; i < playObjects.Count; i++)
                {
                    if (playObjects[i] == null)
                        continue;
                    float sRot = playobjRot[i];
                    if(deltaRot[i] > 5)
                    {
                        dirRot[i] = -1;
                    }
                    if (deltaRot[i] < -5)
                    {
                        dirRot[i] = 1;
                    }

                    float dirR = dirRot[i];
                    float speed = 120;
                    speed *= 2;
                    deltaRot[i] += (dirR * speed * Time.deltaTime);

                    playObjects[i].localEulerAngles = new Vector3(0,0, sRot + deltaRot[i]);


                    Vector3 localScaz = playObjects[i].localScale;
                    Vector3 sScale = playobjScale[i];
                    float deltaX = Mathf.Abs(sScale.x - localScaz.x);
                    float lastdX = sScale.x * 0.1f;
                    if (deltaX > lastdX && localScaz.x < sScale.x)
                    {
                        dirScale[i] = 1;
                    }
                    if (deltaX > lastdX && localScaz.x > sScale.x)
                    {
                        dirScale[i] = -1;
                    }
                    float dirScalZ =dirScale[i];
                    float scale = 20f;
                    playObjects[i].localScale += Vector3.one * ((lastdX) * Time.deltaTime * scale * dirScalZ);
                }
            };
            // Restores the recorded scale and rotation, skipping pieces already destroyed.
            Action setBackTargetTile = delegate () {
                for (int i = 0; i < playObjects.Count; i++)
                {
                    if (playObjects[i] != null)
                    {
                        playObjects[i].transform.localScale = playobjScale[i];
                        playObjects[i].transform.localEulerAngles = new Vector3(0,0, playobjRot[i]);
                    }
                }
            };


            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / largestDuration;
                normalize = normalize > 1 ? 1 : normalize;

                //if it's hiding
                if (normalize > myHidePrecent)
                {
                    // The same one-time hit burst as the segmented variant, fired when hiding
                    // starts.
                    if (!hitParticleShow)
                    {
                        hitParticleShow = true;
                        GameObject hitP = ReferanceHandler.Get(ReferanceHandler.instance.LightningItemHitParticle);
                        hitP.SetActive(true);
                        hitP.transform.position = endPosition;
                        if (IdleParticle != null)
                            IdleParticle.SetActive(false);
                        Audio.instance.playSound("BlockBlast2-2ColorDestroy", 0.15f);


                    }
                }

                // growN goes 0→1 until fullGrowPrecent, and hideN goes 0→1 from hideStartPrecent
                // to the end. Their difference drives visibility: it rises, holds at 1, then falls
                // to 0 at normalize 1.
                float growN = Mathf.Min(normalize / fullGrowPrecent, 1); //0->1
                float hideN = Mathf.Max((normalize - hideStartPrecent) / (1 - hideStartPrecent), 0); //0->1

                float fill = growN - hideN; //0 ->1

                // Curve falls from 0.95 to 0.05 as the arm grows, so the arm straightens when
                // full.
                float curveN = (1-growN) * 0.9f; // 0 -> 1
                float thickness = 1f;

                clonemat.SetFloat("_VISIBILITY", fill);
                clonemat.SetFloat("_CURVE", 0.05f + curveN);

                // Pieces are notified once when the arm is nearly full, then wobble every frame
                // while visibility stays above 0.95.
                if (fill > 0.95f)
                {
                    if (notifyTargetTile != null)
                    {
                        notifyTargetTile();
                        notifyTargetTile = null;
                    }

                    rotateTargetTile();


                }







                this.transform.localEulerAngles = Vector3.zero;

                Vector3 armScale = arm.localScale;
                // Stretches y so the rendered height, measured while rotation is zero, equals the
                // source–target distance; x becomes half a tile width over the sprite's pixel
                // width.
                armScale.y = armScale.y * (Vector3.Distance(startPosition, endPosition) / arm_rend.bounds.size.y);//for center tile
                armScale.x = (Board.instance.GetTileSize() * 0.5f) * thickness / arm_rend.sprite.rect.width;
                arm.localScale = armScale;
                
                float angel = AngleBetweenVector2(startPosition, endPosition);
                this.transform.localEulerAngles = new Vector3(0, 0, angel + offsetParentAngel);

                arm.transform.position = startPosition + ((endPosition - startPosition) * 0.5f);

                // The idle particle rides the growing tip and rests at the target once growN
                // reaches 1.
                IdleParticle.transform.position = startPosition + ((endPosition - startPosition) * growN);

                //idle stars

                LightningArmStarsParticles.transform.position = startPosition + ((endPosition - startPosition) * 0.5f * fill);
                // The star emitter is centered on the segment from the source that covers fill of
                // the distance, and its shape spans that segment.
                LightningArmStarsParticles.transform.localEulerAngles = new Vector3(0, 0, angel + offsetParentAngel);
                ParticleSystem.ShapeModule shape = LightningArmStarsParticles.shape;
                shape.scale = new Vector3(0.1f, 
                    (Vector3.Distance(startPosition, endPosition)) * fill
                    , 0.1f);
                LightningArmStarsParticles.gameObject.SetActive(true);
                yield return null;
            }
            // Deactivating here does not cut the remaining cleanup, which runs before the
            // coroutine would next yield.
            this.gameObject.SetActive(false);
            arm.gameObject.SetActive(false);
            if (IdleParticle != null)
                IdleParticle.SetActive(false);
            LightningArmStarsParticles.gameObject.SetActive(false);

            if (soundEffect != null)
            {
                soundEffect.Stop();
                soundEffect = null;
            }

            // Pieces are set back after the beam ends, undoing the wobble.
            setBackTargetTile();



        }


    }

    /// <summary>
    /// Moving point that bends nearby parts in RunEffectC: position along the beam, signed peak
    /// offset and travel speed.
    /// </summary>
    public class Noise
    {
        public Vector3 position;
        public float forceX;
        public float speed;
    }

    /// <summary>
    /// Flies its object from its current position to a target along a bent arc, spinning and
    /// optionally scaling on the way.
    /// </summary>
    public class CurveLerp : MonoBehaviour
    {
        public Vector3 startPos, endPos;
        public bool LookAt;
        public Transform LookAtT;
        public Vector3 LookAtOffSet;
        
        public float bendMultiplyP = 1;
        public float bendMultiplyN = 1;
        /// <summary>
        /// Forces the vertical bend upward even when the start is below the end.
        /// </summary>
        [HideInInspector] public bool forceUp;
        [HideInInspector] public float endScale = 1;
        [HideInInspector] public float startScale = 1;
        [HideInInspector] public float duration = 1;
        [HideInInspector] public float rotationSpeed = 600;


   

        /// <summary>
        /// The start is taken from the current transform at call time; the object is activated
        /// before the coroutine starts, since an inactive object cannot run one.
        /// </summary>
        public void Show(Vector3 target, bool destroy = false, Action onFinish=null)
        {
            transform.localEulerAngles = Vector3.zero;
            gameObject.SetActive(true);
            startPos = transform.position;
            endPos = target;
            StartCoroutine(MoveSpin(destroy, onFinish));
        }


        IEnumerator MoveSpin(bool destroy,Action onFinish)
        {


            Vector3 startScaleV = Vector3.one * startScale;
            Vector3 endScaleV = Vector3.one * endScale;


            Vector3 startPosition = startPos;
            Vector3 endPosition = endPos;

            // Bend size lies in [2.5*bendMultiplyN, 4.5*bendMultiplyP]. y bends up when moving
            // downward or when forced, down otherwise; z always bends positive and x not at all.
            float randomBend = UnityEngine.Random.Range(2.5f * bendMultiplyN, 4.5f * bendMultiplyP);
            Vector3 bendinggg = new Vector3(0, (startPos.y > endPos.y || forceUp ? randomBend : -randomBend), randomBend);

            float timeToTravel = duration;
            float startTime = Time.time;
            float normalize = 0;

            while (normalize < 1)
            {

                normalize = (Time.time - startTime) / timeToTravel;
                normalize = normalize > 1 ? 1 : normalize;
                //transform can be used if destroyed
                Vector3 currentPos = Vector3.Lerp(startPosition, endPosition, normalize);
                
                // sin(normalize·π) is 0 at both ends and 1 halfway, so the arc leaves and lands
                // exactly on the endpoints with the full bend at the middle.
                currentPos.x += bendinggg.x * Mathf.Sin(Mathf.Clamp01(normalize) * Mathf.PI);
                currentPos.y += bendinggg.y * Mathf.Sin(Mathf.Clamp01(normalize) * Mathf.PI);
                currentPos.z += bendinggg.z * Mathf.Sin(Mathf.Clamp01(normalize) * Mathf.PI);

                if (LookAt)
                {
                    // Heading runs from last frame's position to the new one, taken before the
                    // transform moves, so LookAtT faces along the path.
                    float angel = ColorDestroyEffect.AngleBetweenVector2(new Vector2(transform.position.x, transform.position.y), new Vector2(currentPos.x, currentPos.y));
                    LookAtT.eulerAngles = LookAtOffSet + new Vector3(0, 0, angel);
                }

                transform.position = currentPos;
                // Spins at rotationSpeed degrees per second, 600 by default.
                transform.localEulerAngles += (Vector3.forward * Time.deltaTime * rotationSpeed);

                if (endScale != startScale)
                {
                    transform.localScale = Vector3.Lerp(startScaleV, endScaleV, normalize);
                }

                yield return null;
            }

            // onFinish runs before the object is deactivated or destroyed.
            if (onFinish != null)
                onFinish();

            if (!destroy){
                gameObject.SetActive(false);
                // Scale is reset to startScale so the next Show begins from it.
                transform.localScale = Vector3.one * startScale;
            }
            else
            {
                Destroy(gameObject);
            }

        }

        /// <summary>
        /// ///////////////////////////pool
        /// </summary>

        public static GameObject Get(MainAndSub types)
        {
            // Finds the entry by scanning keys and comparing Main and Sub, so separate MainAndSub
            // instances with equal values share one list. An unseen pair gets an empty list, and
            // the call returns null.
            MainAndSub mSub = null;
            foreach (var item in Pool.Keys)
            {
                if (item.Main == types.Main && item.Sub == types.Sub)
                {
                    mSub = item;
                    break;
                }
            }
            if (mSub == null)
            {
                mSub = types;
                Pool.Add(mSub, new List<GameObject>());
            }

            // Walks backward so removing destroyed (Unity-null) entries skips none. It returns the
            // last inactive object, or null when every pooled object is active, leaving creation
            // to the caller.
            for (int i = Pool[mSub].Count - 1; i >= 0; i--)
            {
                if (Pool[mSub][i] != null)
                {
                    if (!Pool[mSub][i].activeSelf)
                        return Pool[mSub][i];
                }
                else
                {
                    Pool[mSub].Remove(Pool[mSub][i]);
                }
            }
            return null;
        }
        /// <summary>
        /// Registers an object under the matching Main/Sub entry, creating the entry if needed;
        /// duplicates are not checked.
        /// </summary>
        public static void Add(MainAndSub types, GameObject effect)
        {
            MainAndSub mSub = null;
            foreach (var item in Pool.Keys)
            {
                if (item.Main == types.Main && item.Sub == types.Sub)
                {
                    mSub = item;
                    break;
                }
            }
            if (mSub == null)
            {
                mSub = types;
                Pool.Add(mSub, new List<GameObject>());
            }
            Pool[mSub].Add(effect);
        }
        /// <summary>
        /// Static, so one pool is shared by every caller.
        /// </summary>
        static Dictionary<MainAndSub, List<GameObject>> Pool = new Dictionary<MainAndSub, List<GameObject>>();

    }

}//end Namespace
