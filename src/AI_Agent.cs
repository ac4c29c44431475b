/*
 * Shared base for agents that hold health and a target, raise events when either changes, and
 * leave startup, death and damage handling to subclasses. Every time the component is enabled,
 * OnEnable resets the vision zones, ranges and base health and then calls the subclass's Init, so
 * Init runs once per activation. Damage sends a hit to the current target by SendMessage only
 * within attack range, where it reaches TakeDamage on the target's components if any have one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class AI_Agent : MonoBehaviour
{

    private GameObject Target;

    [HideInInspector]
    public _AI_Type AIType;

    [Serializable]
    public class FOV
    {
        [Range(1, 100)]
        public float Distance;
        [Range(1, 179)]
        public float Angle;
        public bool isHear;
        public FOV(float distance, float angle, bool ishear)
        {
            Distance = distance;
            Angle = angle;
            isHear = ishear;
        }
    }

    [Header("Arena")]
    public bool ArenaMode;

    [HideInInspector]
    public FOV[] FieldsOfView;

    [HideInInspector]
    public float AttackRange;

    [HideInInspector]
    public float AttackRangeTolerance;

    [HideInInspector]
    public float WanderRange;

    [HideInInspector]
    public float LostRange;

    [HideInInspector]
    public int BaseHealth;

    public bool Patrol;

    public List<Transform> Waypoints = new List<Transform>();

    public bool ShowOnRadar = true;

    /// <summary>
    /// Setting a target first sends the new target the hasTargeted message, which on another
    /// AI_Agent fires OnTargeted, and then fires OnTargetChanged; setting null skips only the
    /// message.
    /// </summary>
    public GameObject CurrentTarget
    {
        get { return this.Target; }
        set
        {
            Target = value;
            if (Target != null)
            {
                Target.SendMessage("hasTargeted", SendMessageOptions.DontRequireReceiver);
            }
            if (OnTargetChanged != null)
            {
                OnTargetChanged();
            }
        }
    }

    public GameObject EatTarget
    {
        get;
        set;
    }

    private int _Health;
    /// <summary>
    /// Every assignment, even of the same value, updates ShowOnRadar and fires OnHealthChanged.
    /// ShowOnRadar is false once health is zero or below, and subclasses hook their death and eat
    /// checks onto the event.
    /// </summary>
    public virtual int Health
    {
        get
        {
            return _Health;
        }
        set
        {
            _Health = value;
            ShowOnRadar = _Health > 0;

            if (OnHealthChanged != null)
            {
                OnHealthChanged();
            }
        }
    }

    public System.Action OnHealthChanged;
    public System.Action OnTargetChanged;
    public System.Action OnTargeted;

    protected GameObject root_bone;
    const float rad = 0.01745f;

    void Awake()
    {
    }

    public abstract void Init();

    public abstract void Die();
    public abstract void TakeDamage(int DamageValue);

    protected virtual void TriggerEnterAction(Collider other)
    {

    }

    void OnEnable()
    {
        // Four zones, from long and narrow to close and wide: 20 units at 15 degrees, 12 at 50, 6
        // at 179, plus a 4-unit hearing zone.
        FieldsOfView = new FOV[]
        {
         new FOV(20, 15, false),
         new FOV(12, 50, false),
         new FOV(6, 179, false),
         new FOV(4, 0, true)
        };

        AttackRange = 3;
        AttackRangeTolerance = 1.1f;
        WanderRange = 5;
        LostRange = 20;
        BaseHealth = 100;
        // Init comes last, so subclasses see the reset BaseHealth and ranges.
        Init();
    }

    void OnTriggerEnter(Collider other)
    {
        TriggerEnterAction(other);
    }

    void hasTargeted()
    {
        if (OnTargeted != null)
        {
            OnTargeted();
        }
    }

    public void Damage(int DamageValue)
    {
        if (DamageValue == 0)
            DamageValue = Utils.RandomRange(1, 7) + Singleton<StatisticsManager>.GetInstance().PlayerLevel;

        // Compares squared distances to avoid a square root: with AttackRange 3 and tolerance 1.1,
        // the target must be closer than 3.3 units, or 10.89 squared.
        if (CurrentTarget != null && Vector3.SqrMagnitude(transform.position - CurrentTarget.transform.position) < AttackRange * AttackRange * AttackRangeTolerance * AttackRangeTolerance)
        {
            if (CurrentTarget.GetComponent<Agent_Human>() != null)
                Singleton<StatisticsManager>.GetInstance().Bites++;
            CurrentTarget.transform.SendMessage("TakeDamage", DamageValue, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Turns the sphere collider on once health reaches zero or below and never turns it off here.
    /// </summary>
    protected void EatTrigger()
    {
        SphereCollider sc = gameObject.GetComponent<SphereCollider>();
        sc.enabled = sc.enabled || Health <= 0;
    }

    public enum _AI_Type { Enemy_AI, Neutral_AI };
}
