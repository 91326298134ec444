using UnityEngine;

/// <summary>
/// The battle's shot clock: Init sets how many seconds a turn gets (CountMax) and starts the count
/// from there; StopTimer halts it. The single instance lives on a "Shotclock" object that is found
/// or made on first use.
/// </summary>
public class Shotclock : MonoBehaviour
{
    #region Properties
    public int CountMax;
    #endregion
    #region Private Properties
    private static Shotclock instance;

    private float timeLeft;
    private bool running;
    #endregion
    #region Static Properties

    public static Shotclock Instance
    {
        get
        {
            if (instance == null)
            {
                var target = GameObject.Find("Shotclock");

                if (target == null)
                {
                    target = new GameObject("Shotclock");
                }

                instance = target.GetComponent<Shotclock>();

                if (instance == null)
                {
                    instance = target.AddComponent<Shotclock>();
                }
            }
            return instance;
        }
    }

    #endregion
    #region MonoBehaviour

    private void Update()
    {
        if (!running)
        {
            return;
        }

        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0)
        {
            timeLeft = 0;
            running = false;
        }
    }

    #endregion
    #region Static Methods

    public static void Init(int countMax)
    {
        Shotclock clock = Instance;
        clock.CountMax = countMax;
        clock.timeLeft = countMax;
        clock.running = countMax > 0;
    }

    /// <summary>
    /// Does nothing when no clock has been made.
    /// </summary>
    public static void StopTimer()
    {
        if (instance == null)
        {
            return;
        }

        instance.running = false;
    }

    #endregion
}
