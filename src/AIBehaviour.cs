/*
 * Drives an enemy through a coroutine state machine that ticks about once per frame and dispatches
 * on AIState. Update and the trigger callbacks choose the state, and Attacking launches a separate
 * attack coroutine that rotates toward Target and fires every two seconds while isAttacking stays
 * true. The Attack field holds that running coroutine so every exit path can stop it and clear
 * isAttacking together. Damage from collisions goes through GetHit, which calls Dead once HP
 * reaches zero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

//A.I (based on FSM)
public class AIBehaviour : vObjectDamage {
    public enum States {IDLE, CHASING, ATTACKING, DEAD}; //Our different States for FSM
    [Header("AI Properties")]
    public States AIState;
    public GameObject DeadReplacement, MuzzleFlash;
    Transform Self;
    Animator Anim;
    NavMeshAgent Agent;
    public Transform Target;
    /// <summary>
    /// Only isAttacking is read or written here; it keeps a second attack coroutine from starting
    /// while one runs.
    /// </summary>
    bool isIdle, isSearching, isChasing, isAttacking;
    float DistanceToTarget, DirectionToTarget;
    WaitForSeconds StateDelay;
    /// <summary>
    /// Holds the running attack enumerator so StopCoroutine can stop that exact instance.
    /// </summary>
    IEnumerator Attack;
    [Header("Attributes")]
    public float HP = 100;
    [Header("Movement")]
    public float MoveSpeed = 2;
    public float RotateSpeed = 5;
    [Header("Ranges")]
    [Range(0,1500)]
    public float AlertRange = 50;
    public float AttackRange = 50;

    bool isAlive = true;



    //Getting All reference at the start of the game
    void Start() {
        Self = GetComponent<Transform>();
        Anim = GetComponent<Animator>();
        Agent = GetComponent<NavMeshAgent>();
        // Cached so the FSM loop allocates nothing per tick; the wait is shorter than a frame, so
        // each tick resumes on the next frame.
        StateDelay = new WaitForSeconds(0.001f);
        // Gives Attack a value before any attack starts, so StopCoroutine in Update or
        // OnTriggerExit has an enumerator to stop.
        Attack = StartAttack();
        StartCoroutine(FSM());
    }


    void Update() {
        
        // Compares squared distance, so 150 means about 12.25 units. With no Target this returns 0
        // and selects ATTACKING, but Attacking then starts nothing.
        if (CalculateDistance() < 150) {
            ChangeAIState(States.ATTACKING);
        } else {
            StopCoroutine(Attack);
            isAttacking = false;
            ChangeAIState(States.IDLE);
        }
    }


    IEnumerator FSM() {
        while (isAlive) {
            switch (AIState) {
                case States.IDLE:
                    Idle();
                    break;
                case States.CHASING:
                    break;
                case States.ATTACKING:
                    Attacking();
                    break;
                case States.DEAD:
                    Dead();
                    break;
            }
            yield return StateDelay;
        }
    }

    void Idle() {
        UpdateAnimator("IDLE");
        MuzzleFlash.SetActive(false);
    }

    void Attacking() {
        // The isAttacking guard means repeated ATTACKING ticks reuse one coroutine instead of
        // stacking new ones.
        if (Target && !isAttacking) {
            isAttacking = true;
            StartCoroutine(Attack = StartAttack());
        }
        LookAtTarget();
    }

    IEnumerator StartAttack() {
        while (isAttacking) {
            if (Target) {
                Debug.Log(CalculateDistance());
                // A dot of 0.9 means facing within about 25.8 degrees of the target.
                if(LookAtTarget() > 0.9f) {
                    UpdateAnimator("ATTACK");

                    MuzzleFlash.SetActive(true);
                }
            } else {
                StopCoroutine(Attack);
                isAttacking = false;
                ChangeAIState(States.IDLE);
            }
            // Each pass both rotates and fires, so firing happens at most once every two seconds.
            yield return new WaitForSeconds(2f);
        }
    }

    float CalculateDistance() {
        if (Target != null) {
            // Squared magnitude skips the square root; thresholds must be squared to match.
            DistanceToTarget = (Target.position - Self.position).sqrMagnitude;
            return DistanceToTarget;
        }
        return 0;
    }

    float LookAtTarget() {
        if (Target != null) {
            Quaternion TargetRotation = Quaternion.LookRotation(Target.position - Self.position);
            Self.rotation = Quaternion.Lerp(Self.rotation, TargetRotation, Time.deltaTime * RotateSpeed);

            //Deciding if facing the player or not
            Vector3 DirectionCheck = (Target.position - Self.position).normalized;
            // Returns 1 when facing the target directly, 0 when side-on and -1 when facing away.
            DirectionToTarget = Vector3.Dot(DirectionCheck, Self.forward);
            return DirectionToTarget;
        }
        return 0;
    }

    private void OnTriggerEnter(Collider col) {
        if (col.gameObject.CompareTag("Player")) {
            ChangeAIState(States.ATTACKING);
            Target = col.gameObject.transform;
        }
    }

    private void OnTriggerExit(Collider col) {
        if (col.gameObject.CompareTag("Player")) {
            StopCoroutine(Attack);
            isAttacking = false;
            ChangeAIState(States.IDLE);
        }
    }

    
    void ChangeAIState(States CurrentState) {
        AIState = CurrentState;
    }



    void Dead() {
        if (isAlive) {
            isAlive = false;
            if (DeadReplacement) {
                Destroy(GetComponent<CapsuleCollider>());
                Instantiate(DeadReplacement, Self.position, Self.rotation);
            }
            gameObject.GetComponent<bl_MiniMapItem>().HideItem();
            GameManager.Instance.TaskComplete();
            Destroy(gameObject);
        }
    }

    public void GetHit(int damage) {
        if (isAlive) {
            // Damage applies only while HP is positive. For example, 100 HP takes five 20-point
            // bullet hits to reach 0.
            if (HP > 0) {
                HP -= damage;
            }

            if (HP <= 0) {
                Dead();
            }
        }
    }

    private void OnCollisionEnter(Collision Col) {
        if (Col.gameObject.CompareTag("bullet") && isAlive) {
            Debug.Log(Col.gameObject.tag);
            GetHit(20);
        }
        // Deals exactly the remaining HP, so this contact always kills.
        if (Col.gameObject.layer == 5 && isAlive) {
            GetHit((int)HP);
        }
    }
    void UpdateAnimator(string State) {
        Anim.Play(State);
    }
}
