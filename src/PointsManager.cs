/*
 * Scores drifts and keeps the running total. Loading a vehicle resets points and texts and
 * disables the component until the powered wheels are found, either at once or when the level
 * finishes loading. Each physics step after the game starts, FixedUpdate averages wheel slip
 * values: when slip ratio, velocity and slip angle all pass their start thresholds, a drift
 * begins. During a drift, points accrue every step with a multiplier that grows over time. The
 * drift ends and banks its points when speed falls below endVelocity or slip angle stays under
 * endAngle too long. A car collision cancels it without banking. Time running out fails a started
 * game.
 */
using UnityEngine;
using System.Collections;
using ParkingGame.Gameplay;

public class PointsManager : MonoBehaviour
{
    public GameObject debugTitles;
    public exSpriteFont totalPointValueTxt;
    public exSpriteFont currentPointValueTxt;
    public exSpriteFont currentMultiplierTxt;
    /// <summary>
    /// Shown when a drift starts and hidden 2 s after it ends or is cancelled.
    /// </summary>
    public GuiTranslateObject txtObject;

    private Car car;
    /// <summary>
    /// Holds only wheels with isPowered set; every average below divides by this length, so a car
    /// with no powered wheels gives NaN.
    /// </summary>
    private Wheel[] poweredWheels;

    private Color whiteCol;
    private Color greenCol;
    private Color redCol;

    /// <summary>
    /// Applied last, after the weighted sum of velocity and slip terms.
    /// </summary>
    public float scoreMultiplier = 0.1f;

    private int totalPoints;

    private int currentPoints;
    private int currentPointsMultiplier;

    private bool drift;
    private bool waitForHideTxt;
    private float endDriftTime;
    /// <summary>
    /// The Time.time at which the multiplier next rises.
    /// </summary>
    private float addMultiplierTime;
    /// <summary>
    /// When slip angle first fell below endAngle in the current low spell; endAngleOccured tells
    /// whether such a spell is in progress.
    /// </summary>
    private float endAngleStartTime;
    private bool endAngleOccured;

    /// <summary>
    /// The start thresholds must all be exceeded at the same time; the end thresholds are checked
    /// only during a drift.
    /// </summary>
    public float startVelocity;
    public float endVelocity;
    public float startAngle;
    public float endAngle;
    public float endAngleDurationTime;
    public float startSlipRatio;
    public float addMultiplierTimeInterval;

    public float velocityFactor;
    public float angleFactor;
    public float slipVelocityFactor;
    public float lateralSlipFactor;

    [SerializeField]
    private bool _showDebugStats;
    /// <summary>
    /// The setter switches debugTitles on or off immediately, as well as toggling the per-step
    /// readouts.
    /// </summary>
    public bool showDebugStats
    {
        get
        {
            return _showDebugStats;
        }
        set
        {
            _showDebugStats = value;
            debugTitles.SetActive(_showDebugStats);
        }
    }


    private static PointsManager instance;
    public static PointsManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(PointsManager)) as PointsManager;
            }
            return instance;
        }
    }

    /// <summary>
    /// The last values written to text, so UpdateDisplayedTxts rebuilds strings only on change; 0
    /// matches the "0" set at vehicle load.
    /// </summary>
    private int lastTotal;
    private int lastCurrent;
    private int lastMultiplier;

    public exSpriteFont slipAngle;
    public exSpriteFont slipRatio;
    public exSpriteFont slipVelo;
    public exSpriteFont lateralSlip;
    public exSpriteFont carVelocity;

    public int GetTotalPoints()
    {
        return totalPoints;
    }

    void Awake()
    {
        GameManager.Instance.VehicleLoaded += HandleVehicleLoaded;
        GameManager.Instance.TimeUp += HandleTimeUp;

        Debug.Log("[POINTS MANAGER STARTING]");
    }

    void OnDestroy()
    {
        if(GameManager.Instance)
        {
            GameManager.Instance.VehicleLoaded -= HandleVehicleLoaded;
            // Removing a handler that was never added is harmless, so this is fine whether or not
            // HandleVehicleLoaded subscribed it.
            GameManager.Instance.LevelLoaded -= FindPoweredWheels;
            GameManager.Instance.TimeUp -= HandleTimeUp;
        }
    }

    private void HandleTimeUp()
    {
        // Time running out fails the level only if the game had started.
        if(GameManager.Instance.IsGameStarted)
        {
            GameManager.Instance.PlayEndGameAnimation(GameResult.Failed);
        }
    }

    private void HandleVehicleLoaded()
    {
        transform.position = Vector3.zero;
        debugTitles.SetActive(_showDebugStats);

        whiteCol = new Color(1f, 1f, 1f);
        greenCol = new Color(0f, 1f, 0f);
        redCol = new Color(1f, 0f, 0f);
        currentPoints = 0;
        currentPointsMultiplier = 0;
        totalPoints = 0;

        currentPointValueTxt.text = string.Empty;
        currentMultiplierTxt.text = string.Empty;
        totalPointValueTxt.text = "0";

        drift = false;

        // While disabled, Unity skips FixedUpdate and CancelDrift ignores collisions, until
        // FindPoweredWheels has filled poweredWheels.
        enabled = false;
        if(GameManager.Instance.IsLevelLoaded)
        {
            FindPoweredWheels();
        }
        else
        {
            GameManager.Instance.LevelLoaded += FindPoweredWheels;
        }
    }

    void FindPoweredWheels()
    {
        // Takes the first Car found; its VehicleCollision event is what cancels drifts.
        car = FindObjectOfType(typeof(Car)) as Car;
        ArrayList poweredWheelsList = new ArrayList();
        foreach (Wheel wheel in FindObjectsOfType(typeof(Wheel)))
        {
            if (wheel.isPowered)
            {
                poweredWheelsList.Add(wheel);
            }
        }
        poweredWheels = new Wheel[poweredWheelsList.Count];
        for (int i = 0; i < poweredWheels.Length; i++)
        {
            poweredWheels[i] = poweredWheelsList[i] as Wheel;
        }
        enabled = true;

        car.VehicleCollision += CancelDrift;
    }

    void StartDrift()
    {
        txtObject.Show();

        drift = true;
        currentPoints = 0;
        // The multiplier starts at 1, so the multiplier text stays empty until the multiplier
        // reaches 2.
        currentPointsMultiplier = 1;
        currentPointValueTxt.text = "0";
        currentMultiplierTxt.text = string.Empty;
        currentPointValueTxt.botColor = whiteCol;
        currentPointValueTxt.topColor = whiteCol;
        addMultiplierTime = Time.time + addMultiplierTimeInterval;
    }

    void EndDrift()
    {
        drift = false;
        // Points are banked only here; CancelDrift skips this step, so a collision loses the
        // drift's points.
        totalPoints += currentPoints;
        currentPointValueTxt.botColor = greenCol;
        currentPointValueTxt.topColor = greenCol;
        endDriftTime = Time.time;
        waitForHideTxt = true;
    }

    public void CancelDrift(Collision collision)
    {
        if (!enabled)
            return;

        drift = false;
        currentPointValueTxt.botColor = redCol;
        currentPointValueTxt.topColor = redCol;
        endDriftTime = Time.time;
        waitForHideTxt = true;
    }

    public void FinishLevel()
    {
        enabled = false;
        // Only a drift still running is banked; an ended or cancelled one is settled already.
        if (drift)
            EndDrift();
        UpdateDisplayedTxts();
    }

    public void DecPoints(int val)
    {
        // Clamps at zero: for a total of 30, DecPoints(50) leaves 0, not -20.
        totalPoints -= val;
        if (totalPoints < 0) totalPoints = 0;
    }

    void HideTxt()
    {
        waitForHideTxt = false;
        txtObject.Hide();
    }

    void FixedUpdate()
    {
        // Drift tracking and debug readouts are paused until the game starts.
        if (!GameManager.Instance.IsGameStarted)
            return;

        if (drift)
        {
            // Example: with endAngleDurationTime 0.5, if the angle drops below endAngle at t=10.0
            // and stays there, the drift ends on the first step after t=10.5; rising above
            // endAngle resets the timer.
            if (GetSlipAngle() < endAngle)
            {
                if (!endAngleOccured)
                {
                    endAngleOccured = true;
                    endAngleStartTime = Time.time;
                }
            }
            else
            {
                endAngleOccured = false;
            }
            if (car.Velocity < endVelocity || (endAngleOccured && Time.time > endAngleStartTime + endAngleDurationTime))
            {
                endAngleOccured = false;
                EndDrift();
            }
            // The multiplier rises by one every addMultiplierTimeInterval seconds of drifting;
            // with an interval of 2 it reaches x2 at 2 s and x3 at 4 s.
            if (Time.time > addMultiplierTime)
            {
                currentPointsMultiplier++;
                addMultiplierTime = Time.time + addMultiplierTimeInterval;
            }
            CalculateDriftPoints();
            UpdateDisplayedTxts();
        }
        else
        {
            // All three averages must pass their thresholds in the same step.
            if (GetSlipRatio() > startSlipRatio && car.Velocity > startVelocity && GetSlipAngle() > startAngle)
            {
                StartDrift();
            }
            // The result text stays up in green if banked or red if cancelled for 2 s after the
            // drift ends.
            if (waitForHideTxt && Time.time > endDriftTime + 2f)
            {
                HideTxt();
            }
        }


        if (showDebugStats)
            ShowDebugStats();
    }

    void CalculateDriftPoints()
    {
        // Example: multiplier 3, weighted sum 25 and scoreMultiplier 0.1 give 3 × 25 × 0.1 = 7.5,
        // which rounds up to 8; CeilToInt makes any positive sum add at least 1 per step.
        currentPoints += Mathf.CeilToInt(currentPointsMultiplier * (car.Velocity * velocityFactor + GetSlipAngle() * angleFactor + GetSlipVelocity() * slipVelocityFactor + GetLateralSlip() * lateralSlipFactor) * scoreMultiplier);
    }

    void UpdateDisplayedTxts()
    {
        if (lastTotal != totalPoints)
        {
            lastTotal = totalPoints;
            totalPointValueTxt.text = totalPoints.ToString();
        }
        if (lastCurrent != currentPoints)
        {
            lastCurrent = currentPoints;
            currentPointValueTxt.text = currentPoints.ToString();
        }
        if (lastMultiplier != currentPointsMultiplier)
        {
            lastMultiplier = currentPointsMultiplier;
            // The text is set only above x1 and is not cleared here when the multiplier resets;
            // StartDrift clears it instead.
            if (currentPointsMultiplier > 1)
            {
                currentMultiplierTxt.text = "CURRENT MULTIPLIER X" + currentPointsMultiplier;
            }
        }
    }

    /// <summary>
    /// Averages absolute slip angles over the powered wheels; slip velocity and slip ratio keep
    /// their signs, while lateral slip also uses absolute values.
    /// </summary>
    float GetSlipAngle()
    {
        float angle = 0f;
        for (int i = 0; i < poweredWheels.Length; i++)
        {
            angle += Mathf.Abs(poweredWheels[i].slipAngle);
        }
        return angle / poweredWheels.Length;
    }

    float GetSlipVelocity()
    {
        float velocity = 0f;
        for (int i = 0; i < poweredWheels.Length; i++)
        {
            velocity += poweredWheels[i].slipVelo;
        }
        return velocity / poweredWheels.Length;
    }

    float GetSlipRatio()
    {
        float ratio = 0f;
        for (int i = 0; i < poweredWheels.Length; i++)
        {
            ratio += poweredWheels[i].slipRatio;
        }
        return ratio / poweredWheels.Length;
    }

    float GetLateralSlip()
    {
        float slip = 0f;
        for (int i = 0; i < poweredWheels.Length; i++)
        {
            slip += Mathf.Abs(poweredWheels[i].lateralSlip);
        }
        return slip / poweredWheels.Length;
    }

    private void ShowDebugStats()
    {
        carVelocity.text = "CAR VELOCITY " + car.Velocity.ToString("0.00");
        // The per-wheel readouts show only the first powered wheel, while the colours below
        // compare the averages against the thresholds.
        slipAngle.text = "SLIP ANGLE " + poweredWheels[0].slipAngle.ToString("0.00");
        slipRatio.text = "SLIP RATIO " + poweredWheels[0].slipRatio.ToString("0.00");
        slipVelo.text = "SLIP VELOCITY " + poweredWheels[0].slipVelo.ToString("0.00");
        lateralSlip.text = "LATERAL SLIP " + poweredWheels[0].lateralSlip.ToString("0.00");

        // Outside a drift, green or red shows which start condition is met; during a drift only
        // velocity is coloured, against endVelocity.
        if (!drift)
        {
            if (GetSlipRatio() > startSlipRatio)
            {
                slipRatio.botColor = greenCol;
                slipRatio.topColor = greenCol;
            }
            else
            {
                slipRatio.botColor = redCol;
                slipRatio.topColor = redCol;
            }
            if (car.Velocity > startVelocity)
            {
                carVelocity.botColor = greenCol;
                carVelocity.topColor = greenCol;
            }
            else
            {
                carVelocity.botColor = redCol;
                carVelocity.topColor = redCol;
            }
            if (GetSlipAngle() > startAngle)
            {
                slipAngle.botColor = greenCol;
                slipAngle.topColor = greenCol;
            }
            else
            {
                slipAngle.botColor = redCol;
                slipAngle.topColor = redCol;
            }
        }
        else
        {
            slipRatio.botColor = whiteCol;
            slipRatio.topColor = whiteCol;
            if (car.Velocity < endVelocity)
            {
                carVelocity.botColor = redCol;
                carVelocity.topColor = redCol;
            }
            else
            {
                carVelocity.botColor = greenCol;
                carVelocity.topColor = greenCol;
            }
            slipAngle.botColor = whiteCol;
            slipAngle.topColor = whiteCol;
        }
    }
}
