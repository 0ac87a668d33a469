/*
 * Controls the lantern's flame, made of a back and a front particle system plus two side bursts.
 * It follows targetTransform each frame and sets sorting orders from height. The Initialize
 * methods build a list of FireState steps interpolated between the inspector's min and max
 * particle values, the Start methods apply the first step, and ChangeState writes a step into the
 * particle modules cached in Awake. The Extinguish methods hide systems and Burst replays the side
 * bursts.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanternFireManager : MonoBehaviour
{
    public Transform targetTransform;

    [Header("BackFlame")]
    // MAX VALUES TARGETS
    public float maxRadius;
    public float minRadius;

    public float maxSize;
    public float minSize;

    public float maxSpeed;
    public float minSpeed;

    public float maxLifetime;
    public float minLifetime;

    public float radiusSpan;
    public float sizeSpan;
    public float speedSpan;
    public float lifetimeSpan;

    [Header("FrontFlame")]
    // FRONT PARTICLES SETTINGS
    public float frontMaxRadius;
    public float frontMinRadius;

    public float frontMaxSize;
    public float frontMinSize;

    public float frontMaxSpeed;
    public float frontMinSpeed;

    public float frontMaxLifetime;
    public float frontMinLifetime;

    private float frontRadiusSpan;
    private float frontSizeSpan;
    private float frontSpeedSpan;
    private float frontLifetimeSpan;

    /// <summary>
    /// Filled by the Initialize methods; index 0 is the state applied when an enigma or boss fight
    /// starts.
    /// </summary>
    public List<FireState> states;
    public FireState currentState;

    public int statesCount;
    public bool isAtLastState;

    public ParticleSystem backPSystem;
    /// <summary>
    /// The cached modules are Unity's struct handles onto the particle systems, so setting their
    /// properties later changes the live systems.
    /// </summary>
    ParticleSystemRenderer backPSR;
    ParticleSystem.ShapeModule backPSShape;
    ParticleSystem.MainModule backPSystemMain;

    public ParticleSystem frontPSystem;
    ParticleSystemRenderer frontPSR;
    ParticleSystem.ShapeModule frontPSShape;
    ParticleSystem.MainModule frontPSystemMain;

    public ParticleSystem leftBurst;
    public ParticleSystem rightBurst;

    private ParticleSystemRenderer leftBurstPSR;
    private ParticleSystemRenderer rightBurstPSR;

    [Header("Graphic Objects")]
    public SpriteRenderer bodySR;
    public SpriteRenderer squareSR;

    public float radiusFraction;
    public float sizeFraction;
    public float speedFraction;
    public float lifetimeFraction;

    public float frontRadiusFraction;
    public float frontSizeFraction;
    public float frontSpeedFraction;
    public float frontLifetimeFraction;

    /// <summary>
    /// Applied to every flame renderer and both sprites in Awake.
    /// </summary>
    public string startingLayer = "Player&Environment";

    private void Awake()
    {
        backPSR = backPSystem.GetComponent<ParticleSystemRenderer>();
        frontPSR = frontPSystem.GetComponent<ParticleSystemRenderer>();
        leftBurstPSR = leftBurst.GetComponent<ParticleSystemRenderer>();
        rightBurstPSR = rightBurst.GetComponent<ParticleSystemRenderer>();

        // Must follow the renderer lookups above, since ChangeLayer writes to all of them.
        ChangeLayer(startingLayer);

        // BACK FLAME SETUP
        backPSystemMain = backPSystem.main;
        frontPSystemMain = frontPSystem.main;

        backPSShape = backPSystem.shape;
        frontPSShape = frontPSystem.shape;

        // Spans are taken once here, so min and max values changed after Awake do not reach the
        // state builders.
        radiusSpan = maxRadius - minRadius;
        sizeSpan = maxSize - minSize;
        speedSpan = maxSpeed - minSpeed;
        lifetimeSpan = maxLifetime - minLifetime;

        frontRadiusSpan = frontMaxRadius - frontMinRadius;
        frontSizeSpan = frontMaxSize - frontMinSize;
        frontSpeedSpan = frontMaxSpeed - frontMinSpeed;
        frontLifetimeSpan = frontMaxLifetime - frontMinLifetime;
    }

    private void Update()
    {
        transform.position = targetTransform.position;
        // Lower objects draw in front: at y = 2.34, round(23.4) = 23 gives order -24 for the
        // flames and -31 for the bursts, keeping bursts behind.
        frontPSR.sortingOrder = Mathf.RoundToInt(transform.position.y * 10f) * -1 - 1;
        backPSR.sortingOrder = Mathf.RoundToInt(transform.position.y * 10f) * -1 - 1;
        leftBurstPSR.sortingOrder = Mathf.RoundToInt(transform.position.y * 10f) * -1 - 8;
        rightBurstPSR.sortingOrder = Mathf.RoundToInt(transform.position.y * 10f) * -1 - 8;

        if (states.Count != 0)
        {
            // Both Initialize methods set statesCount to the list size; the flag is set once and
            // cleared only by StartEnigma or StartBossFight.
            if (currentState == states[statesCount - 1] && isAtLastState == false)
            {
                isAtLastState = true;
                print("Last State !");
            }
        }
    }

    public void InitializeEnigmaStates(int numberOfStates)
    {
        // Each step adds an equal share of the span: with minSize 1, maxSize 3 and 4 states,
        // sizeFraction is 0.5 and sizes run 1, 1.5, 2, 2.5, so the max itself is never reached.
        radiusFraction = radiusSpan / numberOfStates;
        sizeFraction = sizeSpan / numberOfStates;
        speedFraction = speedSpan / numberOfStates;
        lifetimeFraction = lifetimeSpan / numberOfStates;
        frontRadiusFraction = frontRadiusSpan / numberOfStates;
        frontSizeFraction = frontSizeSpan / numberOfStates;
        frontSpeedFraction = frontSpeedSpan / numberOfStates;
        frontLifetimeFraction = frontLifetimeSpan / numberOfStates;

        // States built before, by the enigma or a boss, are replaced.
        states.Clear();
        // With zero states the loop does nothing and the list stays empty.
        for (int i = 0; i < numberOfStates; i++)
        {
            FireState newState = new FireState(
                minSize + (sizeFraction * i),
                minRadius + (radiusFraction * i),
                minSpeed + (speedFraction * i),
                minLifetime + (lifetimeFraction * i),

                frontMinSize + (frontSizeFraction * i),
                frontMinRadius + (frontRadiusFraction * i),
                frontMinSpeed + (frontSpeedFraction * i),
                frontMinLifetime + (frontLifetimeFraction * i)
            );

            states.Add(newState);
        }
        statesCount = numberOfStates;
    }
    
    public void InitializeBossStates(int numberOfStates)
    {
        radiusFraction = radiusSpan / numberOfStates;
        sizeFraction = sizeSpan / numberOfStates;
        speedFraction = speedSpan / numberOfStates;
        lifetimeFraction = lifetimeSpan / numberOfStates;
        frontRadiusFraction = frontRadiusSpan / numberOfStates;
        frontSizeFraction = frontSizeSpan / numberOfStates;
        frontSpeedFraction = frontSpeedSpan / numberOfStates;
        frontLifetimeFraction = frontLifetimeSpan / numberOfStates;

        states.Clear();
        for (int _i = 0; _i < numberOfStates; _i++)
        {
            // i counts down from numberOfStates to 1, so boss states start at the max and shrink:
            // with the values above, sizes run 3, 2.5, 2, 1.5 and the minimum is never reached.
            int i = numberOfStates - _i;

            FireState newState = new FireState(
                minSize + (sizeFraction * i),
                minRadius + (radiusFraction * i),
                minSpeed + (speedFraction * i),
                minLifetime + (lifetimeFraction * i),

                frontMinSize + (frontSizeFraction * i),
                frontMinRadius + (frontRadiusFraction * i),
                frontMinSpeed + (frontSpeedFraction * i),
                frontMinLifetime + (frontLifetimeFraction * i)
            );

            states.Add(newState);
        }
        statesCount = numberOfStates;
    }

    public void StartEnigma()
    {
        // The last-state flag is cleared so Update can report the end again.
        isAtLastState = false;
        if (states.Count != 0)
        {
            ChangeState(states[0]);
        }
    }

    public void StartBossFight()
    {
        // Unlike StartEnigma, this turns both flame systems back on after an Extinguish.
        backPSystem.gameObject.SetActive(true);
        frontPSystem.gameObject.SetActive(true);

        isAtLastState = false;
        if (states.Count != 0)
        {
            ChangeState(states[0]);
        }
    }

    public void ChangeLayer(string _layerName)
    {
        frontPSR.sortingLayerName = _layerName;
        backPSR.sortingLayerName = _layerName;
        leftBurstPSR.sortingLayerName = _layerName;
        rightBurstPSR.sortingLayerName = _layerName;
        bodySR.sortingLayerName = _layerName;
        squareSR.sortingLayerName = _layerName;
    }

    void ChangeParticleSize(float newSize, float frontNewSize)
    {
        backPSystemMain.startSize = newSize;
        frontPSystemMain.startSize = frontNewSize;
    }

    void ChangeParticleSpeed(float newSpeed, float frontNewSpeed)
    {
        backPSystemMain.startSpeed = newSpeed;
        frontPSystemMain.startSpeed = frontNewSpeed;
    }

    void ChangeParticleRadius(float newRadius, float frontNewRadius)
    {
        backPSShape.radius = newRadius;
        frontPSShape.radius = frontNewRadius;
    }

    void ChangeParticleLifetime(float newLifetime, float frontNewLifetime)
    {
        backPSystemMain.startLifetime = newLifetime;
        frontPSystemMain.startLifetime = frontNewLifetime;
    }

    /// <summary>
    /// Pushes all eight values at once; Update then compares currentState with the last entry of
    /// states.
    /// </summary>
    public void ChangeState(FireState newState)
    {
        ChangeParticleSize(newState.size, newState.frontSize);
        ChangeParticleRadius(newState.radius, newState.frontRadius);
        ChangeParticleSpeed(newState.speed, newState.frontSpeed);
        ChangeParticleLifetime(newState.lifetime, newState.frontLifetime);

        currentState = newState;
    }

    /// <summary>
    /// Only the flame systems are hidden; body, square and bursts stay as they are.
    /// </summary>
    public void Extinguish()
    {
        backPSystem.gameObject.SetActive(false);
        frontPSystem.gameObject.SetActive(false);
    }

    /// <summary>
    /// Lets one flame layer go out while the other keeps burning.
    /// </summary>
    public void ExtinguishFront()
    {
        frontPSystem.gameObject.SetActive(false);
    }

    public void ExtinguishBack()
    {
        backPSystem.gameObject.SetActive(false);
    }

    public void Burst()
    {
        // Stopping first lets each call replay both bursts from the start.
        leftBurst.Stop();
        rightBurst.Stop();

        leftBurst.Play();
        rightBurst.Play();
    }
}
