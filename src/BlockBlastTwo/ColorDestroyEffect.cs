/*
 * Draws a lightning beam from a source tile to a target tile, then pulls it back while firing hit
 * particles and sounds at the target. RunEffect places the effect and starts RunEffectArm, which
 * stretches one shader-driven arm sprite between the tiles and sets its visibility from elapsed
 * time. RunEffectC is a variant that builds the beam from a chain of small sprites bent sideways
 * by moving Noise points. Both coroutines stop early if the target tile has lost its main object
 * or its pending hit no longer comes from the source tile, and both switch the object off when
 * done. Timing comes from the static speed and hidePrecent, which every beam shares.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace BlockBlastTwo {
public class ColorDestroyEffect : MonoBehaviour {
    [Range(0.01f,0.23f)]
    public static float speed = 0.23f;
    [Range(0.0f, 1.0f)]
    public static float hidePrecent = 0.2f;
    public Vector3 source;
    public Vector3 target;
    public GameObject partPrefab;
    public Material originmat;
    /// <summary>
    /// Per-instance copy of originmat, so shader values set for this beam do not change other
    /// renderers sharing originmat.
    /// </summary>
    Material clonemat;
    public Vector3 offSet = new Vector3(0, 0, 0);

    /// <summary>
    /// Parts per world unit of beam length, used for the part count in RunEffect.
    /// </summary>
    public int partsAmount = 10;
    List<SpriteRenderer> parts = new List<SpriteRenderer>();
    /// <summary>
    /// Added to the source-to-target angle; parts and arm lie along local +y, and 270 (that is,
    /// -90) turns +y onto the beam direction.
    /// </summary>
    public float offsetParentAngel = 270;
    public float fillRate = 0.8f;
    private float noiseStreangth = 0.15f;
    public float noiseSpeeds = 3f;
    private int noiseParts = 50;

    /// <summary>
    /// Prewarms 20 Lightning objects. RunEffect with onlyCache true only positions each one, and
    /// all of them stay active until the last is fetched, then are switched off together.
    /// </summary>
    public static void CacheLightningEffect() {
        List<GameObject> cache = new List<GameObject>();
        for (int i = 0; i < 20; i++) {
            GameObject hitObj = ReferanceHandler.Get(ReferanceHandler.instance.Lightning);
            hitObj.SetActive(true);
            ColorDestroyEffect destroyEffect = hitObj.GetComponent<ColorDestroyEffect>();
            destroyEffect.RunEffect(Board.GetTile(0, 0), Board.GetTile(8, 8), 1f, 1f, 0f, 1f, true);
            cache.Add(hitObj);
        }

        for (int i = 0; i < cache.Count; i++) {
            cache[i].SetActive(false);
        }
    }

    /// <summary>
    /// With onlyCache false, starts the arm animation; largestDistance, delay and maxDelay feed the
    /// timing that the coroutine shares with other beams.
    /// </summary>
    public void RunEffect(Tile sourceTile, Tile targetTile, float duration, float largestDistance, float delay, float maxDelay, bool onlyCache) {
        transform.localPosition = sourceTile.transform.position;
        transform.localEulerAngles = Vector3.zero;
        float distance = Vector3.Distance(sourceTile.transform.position, targetTile.transform.position);

        // With partsAmount 10 and distance 2.5 this gives 26 parts; the +1 keeps at least one part
        // at zero distance.
        int currentMaxParts = (int)(partsAmount * distance) + 1;

        if (!onlyCache) {
            StartCoroutine(RunEffectArm(sourceTile, targetTile, duration, largestDistance, delay, maxDelay, currentMaxParts));
        }
    }

    /// <summary>
    /// Part-chain beam: parts grow out from the source, are pushed sideways by Noise points, then
    /// switch off from the target end back toward the source.
    /// </summary>
    IEnumerator RunEffectC(Tile sourceTile, Tile targetTile, float durationnn, float largestDistance, float delay, float maxDelay, int currentMaxParts) {
        bool hitParticleShow = false;
        GameObject IdleParticle = null;
        Vector3 startPosition = sourceTile.transform.position;
        Vector3 endPosition = targetTile.transform.position;
        float localDistance = Vector3.Distance(startPosition, endPosition);
        float duration = localDistance * speed;
        // delay + largestDuration equals largestDistance * speed + maxDelay for every beam, so
        // beams started with different delays finish together. With speed 0.23, largestDistance 4,
        // delay 0.1 and maxDelay 0.3 it is 1.12 s.
        float largestDuration = (largestDistance * speed) - delay + maxDelay;
        float hideTime = largestDistance * speed * (1 - hidePrecent) - delay + maxDelay;
        // With the same numbers, hideTime is 0.936, so retraction starts at normalize 0.836.
        float myHidePrecent = hideTime / largestDuration;
        float growPrecent = (duration * fillRate); 

        if (delay > 0) {
            yield return new WaitForSeconds(delay);
        }

        AudioSource soundEffect = Audio.instance.playSound("BlockBlast2-Beam",0.25f);

        if (targetTile.GetMainObject() == null) {
            gameObject.SetActive(false);
            yield break;
        }
        // Stops when the target's pending hit now belongs to another source tile.
        if (targetTile.pendingHitData.parent.hitData == null || targetTile.pendingHitData.parent.hitData.tile != sourceTile) {
            gameObject.SetActive(false);
            yield break;
        }

        float startTime = Time.time;
        float normalize = 0;

        float noiseSpeed = duration * noiseSpeeds;
        float noiseStrength = noiseStreangth;

        List<Noise> noises = new List<Noise>();

        int noisePFullParts = (int)(noiseParts * (localDistance / 1f)) + 1;
        for (int i = 0; i < noiseParts; i++) {
            Noise noice = new Noise();
            // Noise points start evenly spaced from 0 up to the beam length, and their push
            // direction alternates by index.
            noice.position = new Vector3(0, (((float)i / noiseParts)) * localDistance, 0);
            noice.forceX = Random.Range(0, noiseStrength) * (i % 2 == 1 ? -1 : 1);
            noice.speed = noiseSpeed;
            noises.Add(noice);
        }

        float partSize = parts[0].bounds.size.y;

        for (int i = 0; i < currentMaxParts; i++) {
            // Scales each part so that currentMaxParts parts laid end to end cover the beam: 26
            // parts over 2.5 units with a part height of 0.5 give a factor of about 0.19.
            parts[i].transform.localScale *= localDistance / currentMaxParts / partSize;
        }

        float refScaleX = parts[0].transform.localScale.x;
        while (normalize < 1f) {
            normalize = (Time.time - startTime) / largestDuration;

            if (normalize > 1f) {
                normalize = 1f;
            }
            int noiseCount = noises.Count;
            for (int ii = 0; ii < noiseCount; ii++) {
                Noise noice = noises[ii];
                // Noise points drift up the beam and wrap back to the source once they pass its
                // end.
                noice.position += Vector3.up * noice.speed * Time.deltaTime;
                if (noice.position.y > localDistance) {
                    noice.position = Vector3.zero;
                }
            }

            for (int i = 0; i < currentMaxParts; i++) {
                bool isActive = false;
                Vector3 newPosition = Vector3.zero;
                Transform part = parts[i].transform;

                // growStatus is (duration / largestDuration) * duration * fillRate. Part i turns
                // on once normalize / growStatus reaches i / currentMaxParts; the last part stays
                // hidden and serves only as the end point of the segment before it.
                float growStatus = ((duration / largestDuration) * growPrecent);
                isActive = (((normalize / growStatus) >= i / (float)currentMaxParts) && !(i == (currentMaxParts - 1)));
                newPosition.y = localDistance * ((float)i / (float)currentMaxParts);
                if (normalize / growStatus > 0.9f && IdleParticle == null) {
                    IdleParticle = ReferanceHandler.Get(ReferanceHandler.instance.LightningItemHitIdleParticle);
                    IdleParticle.SetActive(true);
                    IdleParticle.transform.position = endPosition;
                }

                //position based on noise 
                for (int ii = 0; ii < noiseCount; ii++) {
                    Noise noice = noises[ii];

                    float X_Abs = newPosition.x < 0 ? newPosition.x * -1f : newPosition.x;
                    // A noise point pushes a part only while the vertical gap minus the part's
                    // current offset is below the absolute forceX, and the push shrinks linearly
                    // as that gap grows.
                    float vectorDistance = newPosition.y < noice.position.y ? noice.position.y - newPosition.y : newPosition.y - noice.position.y;

                    bool isNoiceInTheRightDirection = noice.forceX > 0 ? vectorDistance - X_Abs < noice.forceX : vectorDistance - X_Abs < noice.forceX * -1f;

                    if (isNoiceInTheRightDirection) {
                        float forceAmount = 0;
                        if (noice.forceX > 0) {
                            forceAmount = noice.forceX - (vectorDistance - X_Abs);
                        }
                        else {
                            forceAmount = noice.forceX + (vectorDistance - X_Abs);
                        }
                        // Noise fades as the beam ages: with hidePrecent 0.2 the divisor is 0.7,
                        // so at normalize 0.35 the push is halved, and from 0.7 onward it is gone.
                        float hidePrecentt = normalize / (1f - hidePrecent * 1.5f);
                        hidePrecentt = normalize < 0 ? 0 : hidePrecentt;
                        hidePrecentt = hidePrecentt > 1 ? 1 : hidePrecentt;
                        forceAmount = forceAmount * (1f - hidePrecentt);
                        newPosition.x += forceAmount;
                    }
                }

                if (normalize > myHidePrecent) {
                    if (hitParticleShow == false) {
                        hitParticleShow = true;
                        GameObject hitTarget = ReferanceHandler.Get(ReferanceHandler.instance.LightningItemHitParticle);
                        hitTarget.SetActive(true);
                        hitTarget.transform.position = endPosition;
                        if (IdleParticle != null) {
                            IdleParticle.SetActive(false);
                        }
                        Audio.instance.playSound("BlockBlast2-2ColorDestroy", 0.15f);
                    }


                    // hide runs from 0 to 1 over the rest of the effect. Parts whose 1 - i / count
                    // is at or below it switch off, so the end near the target goes first, and the
                    // beam sound stops with the first hidden part.
                    float hide = (normalize - myHidePrecent) / (1 - myHidePrecent);
                    hide = hide > 1 ? 1 : hide;
                    float inverseNormalize = 1 - (i / (float)currentMaxParts);
                    if (inverseNormalize <= hide) {
                        isActive = false;

                        if (soundEffect != null) {
                            soundEffect.Stop();
                            soundEffect = null;
                        }
                    }
                }
                parts[i].gameObject.SetActive(isActive);
                part.localPosition = newPosition;
            }

            // Parent rotation is cleared while parts are measured, because bounds are
            // world-aligned and would otherwise include that rotation; it is set again below.
            transform.localEulerAngles = Vector3.zero;
            // position & rotate parts
            for (int i = 0; i < currentMaxParts - 1; i++) {
                Transform part1 = parts[i].transform;
                Vector3 p1 = part1.localPosition;
                Vector3 p2 = parts[i + 1].transform.localPosition;
                Vector3 middle = p1 + ((p2 - p1) * 0.5f);

                part1.localPosition = middle;
                part1.localScale *= (Vector3.Distance(p1, p2) / parts[i].bounds.size.y);

                part1.localEulerAngles = offSet + new Vector3(0, 0, AngleBetweenVector2(p1, p2));
                if (transform.localScale.x > refScaleX) {
                    Vector3 cccc = part1.localScale;
                    cccc.x = refScaleX;
                    part1.localScale = cccc;
                }
            }

            // rotate and position this transform
            float angel = AngleBetweenVector2(startPosition, endPosition);
            transform.localEulerAngles = new Vector3(0, 0, angel + offsetParentAngel);
            yield return null;
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Signed angle in degrees from +x to the vector from vec1 to vec2: (0,0) to (0,-1) gives -90,
    /// and a pair with equal y counts as positive.
    /// </summary>
    public static float AngleBetweenVector2(Vector2 vec1, Vector2 vec2) {
        Vector2 diference = vec2 - vec1;
        float sign = (vec2.y < vec1.y) ? -1.0f : 1.0f;
        return Vector2.Angle(Vector2.right, diference) * sign;
    }

    /// <summary>
    /// Arm beam: one sprite spans the tiles while its shader's _VISIBILITY and _CURVE follow the
    /// grow and hide phases, and objects in the target tile wobble while the beam is nearly full.
    /// </summary>
    IEnumerator RunEffectArm(Tile sourceTile, Tile targetTile, float durationnn, float largestDistance, float delay, float maxDelay, int currentMaxParts) {
        bool hitParticleShow = false;
        GameObject IdleParticle = null;

        Vector3 startPosition = sourceTile.transform.position;
        Vector3 endPosition = targetTile.transform.position;
        float distance = Vector3.Distance(startPosition, endPosition);

        float reach_duration = distance * speed;
        float largestDuration = (largestDistance * speed) - delay + maxDelay;
        float hideTime = largestDistance * speed * (1 - hidePrecent) - delay + maxDelay;
        float myHidePrecent = hideTime / largestDuration;
        // Fraction of normalized time at which the arm is fully grown: distance 2 at speed 0.23
        // gives 0.46 s, and over 1.12 s with fillRate 0.8 that is about 0.33.
        float growPrecent = (reach_duration / largestDuration) * fillRate;

        if (delay > 0) {
            yield return new WaitForSeconds(delay);
        }

        if (targetTile.GetMainObject() == null) {
            gameObject.SetActive(false);
            yield break;
        }
        // Each link of the pending hit chain is checked for null before its tile is compared with
        // the source.
        if (targetTile.pendingHitData == null || targetTile.pendingHitData.parent == null || targetTile.pendingHitData.parent.hitData == null || targetTile.pendingHitData.parent.hitData.tile != sourceTile) {
            gameObject.SetActive(false);
            yield break;
        }

        AudioSource soundEffect = Audio.instance.playSound("BlockBlast2-Beam", 0.25f);

        // Needs a child named arm that carries a SpriteRenderer.
        Transform arm = transform.Find("arm");
        arm.gameObject.SetActive(true);
        SpriteRenderer arm_rend = arm.GetComponent<SpriteRenderer>();

        // The copy is made once per component and reused on later runs, with a random _OFFSET_TIME
        // set when it is made.
        if (clonemat == null) {
            clonemat = new Material(originmat);
            arm.GetComponent<SpriteRenderer>().material = clonemat;
            clonemat.SetFloat("_OFFSET_TIME", Random.Range(0.01f, 1f));
        }

        IdleParticle = ReferanceHandler.Get(ReferanceHandler.instance.LightningItemHitIdleParticle);
        ParticleSystem LightningArmStarsParticles = ReferanceHandler.Get(ReferanceHandler.instance.LightningArmStarsParticles).GetComponent<ParticleSystem>();
        IdleParticle.SetActive(true);
        IdleParticle.transform.position = endPosition;


        float hideStartPrecent = myHidePrecent;
        float time_no_hide = reach_duration - (reach_duration * myHidePrecent);
        float precent_no_hide = time_no_hide / reach_duration;
        float fullGrowPrecent = growPrecent;
        float startTime = Time.time;
        float normalize = 0;

        List<Transform> playObjects = new List<Transform>();
        List<Vector3> playobjScale = new List<Vector3>();
        List<float> playobjRot = new List<float>();
        List<float> dirScale = new List<float>();
        List<float> dirRot = new List<float>();
        List<float> deltaRot = new List<float>();
        bool isChains = false;
        // Tiles holding chains or a jail are not wobbled, because the collecting loop below does
        // not run when any such object is present.
        for (int i = 0; i < targetTile.ObjectsInTile.Count; i++) {
            if (targetTile.ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.CHAINS || targetTile.ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.JAIL) {
                isChains = true;
            }
        }
        for (int i = 0; i < targetTile.ObjectsInTile.Count && !isChains; i++) {
            PlayObjectBaseUI ui = targetTile.ObjectsInTile[i].GetUI();
            if (ui != null) {
                playObjects.Add(ui.transform);
                playobjScale.Add(ui.transform.localScale);
                playobjRot.Add(ui.transform.localEulerAngles.z);
                // Each object starts its scale and rotation swings in a random direction.
                dirScale.Add(Random.Range(0, 2) == 1 ? -1 : 1);
                dirRot.Add(Random.Range(0, 2) == 1 ? -1 : 1);
                deltaRot.Add(0);
            }
        }

        // Swings rotation at 240 degrees per second, reversing once it passes +5 or -5 degrees
        // from the saved angle. Pulses scale at twice the saved x scale per second, reversing once
        // it drifts more than 10 percent from the saved size. Destroyed transforms are skipped.
        System.Action rotateTargetTile = () => {
            for (int i = 0; i < playObjects.Count; i++) {
                if (playObjects[i] == null) continue;
                float rot = playobjRot[i];
                if (deltaRot[i] > 5) dirRot[i] = -1;
                if (deltaRot[i] < -5) dirRot[i] = 1;
                float dirr = dirRot[i];
                float str = 240;
                deltaRot[i] += dirr * str * Time.deltaTime;
                playObjects[i].localEulerAngles = new Vector3(0, 0, rot + (deltaRot[i]));

                Vector3 currentScale = playObjects[i].localScale;
                Vector3 TScale = playobjScale[i];
                float dX = Mathf.Abs(TScale.x - currentScale.x);
                float maxDor = TScale.x * 0.1f;
                if (dX > maxDor && currentScale.x < TScale.x) {
                    dirScale[i] = 1;
                }
                if (dX > maxDor && currentScale.x > TScale.x) {
                    dirScale[i] = -1;
                }

                float dirSc = dirScale[i];
                float strSc = 20;
                playObjects[i].localScale += Vector3.one * (maxDor * Time.deltaTime * strSc * dirSc);
            }
        };

        // Puts every wobbled object back to its saved scale and angle.
        System.Action setBackTargetTile = () => {
            for (int i = 0; i < playObjects.Count; i++) {
                if (playObjects[i] != null) {
                    playObjects[i].localScale = playobjScale[i];
                    playObjects[i].localEulerAngles = new Vector3(0, 0, playobjRot[i]);
                }
            }
        };

        while (normalize < 1f) {
            normalize = (Time.time - startTime) / (largestDuration);

            if (normalize > 1f) {
                normalize = 1f;
            }
            

            if (normalize > myHidePrecent && hitParticleShow == false) {
                hitParticleShow = true;
                GameObject hitTarget = ReferanceHandler.Get(ReferanceHandler.instance.LightningItemHitParticle);
                hitTarget.SetActive(true);
                hitTarget.transform.position = endPosition;
                if (IdleParticle != null) {
                    IdleParticle.SetActive(false);
                }
                Audio.instance.playSound("BlockBlast2-2ColorDestroy", 0.15f);
            }

            // growN reaches 1 at fullGrowPrecent and hideN rises from 0 after hideStartPrecent;
            // their difference is the visible share. With normalize 0.2 and fullGrowPrecent 0.33,
            // growN is about 0.6 and _CURVE is about 0.05 + 0.4 * 0.9 = 0.41.
            float growN = Mathf.Min(normalize / fullGrowPrecent, 1);
            float hideN = Mathf.Max((normalize - hideStartPrecent) / (1 - hideStartPrecent), 0);
            float fill = growN - hideN;
            float curveN = (1-growN) * 0.9f;
            float thickness = 1f;

            clonemat.SetFloat("_VISIBILITY", fill);
            clonemat.SetFloat("_CURVE", 0.05f + curveN);

            // Wobble runs only while more than 95 percent of the arm is visible.
            if (fill > 0.95f) {
                rotateTargetTile();
            }
            
            // Rotation is cleared first so the arm's world-aligned bounds give its unrotated
            // height for the stretch below.
            transform.localEulerAngles = Vector3.zero;

                Vector3 armScale = arm.localScale;
                float dY = armScale.y;
                float dV = Vector3.Distance(startPosition, endPosition);
                // Stretches the arm so its height equals the tile distance, and sets its width to
                // half a tile based on the sprite's pixel width.
                armScale.y = dY * (dV / arm_rend.bounds.size.y);
                armScale.x = Board.instance.GetTileSize() * 0.5f * thickness / arm_rend.sprite.rect.width;
                arm.localScale = armScale;
            float angel = AngleBetweenVector2(startPosition, endPosition);
            transform.localEulerAngles = new Vector3(0, 0, angel + offsetParentAngel);
            arm.transform.position = startPosition + ((endPosition - startPosition) * 0.5f);
            // The idle particle rides the growing tip and reaches the target when growN is 1.
            IdleParticle.transform.position = startPosition + ((endPosition - startPosition) * growN);

            // Only the half vector is scaled by fill, so the stars sit between the source and the
            // midpoint, reaching the midpoint at full fill.
            LightningArmStarsParticles.transform.position = startPosition + ((endPosition - startPosition) * 0.5f) * fill;
            LightningArmStarsParticles.transform.localEulerAngles = new Vector3(0, 0, angel + offsetParentAngel);
            var shape = LightningArmStarsParticles.shape;
            shape.scale = new Vector3(.1f, Vector3.Distance(startPosition, endPosition) * fill, .1f);
            LightningArmStarsParticles.gameObject.SetActive(true);

            yield return null;
        }
        
        // Once the timeline ends, hides the arm and particles, stops the beam sound and restores
        // any wobbled objects.
        gameObject.SetActive(false);
        arm.gameObject.SetActive(false);
        if (IdleParticle != null) {
            IdleParticle.SetActive(false);
        }
        LightningArmStarsParticles.gameObject.SetActive(false);
        if (soundEffect != null) {
            soundEffect.Stop();
            soundEffect = null;
        }
        
        setBackTargetTile();
    }
}

/// <summary>
/// A point on the beam that moves along it at speed and pushes nearby parts sideways by up to
/// forceX.
/// </summary>
public class Noise {
    public Vector3 position;
    public float forceX;
    public float speed;
}
}
