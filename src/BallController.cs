/*
 * Drives the player ball, which bounces off platforms until a tap swaps its solid mesh collider
 * for a digging sphere that breaks through hoop fragments. A bounce gives an upward impulse,
 * splash effects and a squash of the hit object. It also starts a coroutine that keeps reversing
 * the spin of the touched hoop. Trigger contacts decide the outcome: normal and first-hoop
 * fragments break and score, while hazards either end the run or halt the dig and pay any combo.
 * Themes, scores, spawning, level-up and game over all go through Manage.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class BallController : MonoBehaviour
{
    public static BallController instance;


    public float normalFall, fallMultiplier;
    public float jumpForce = 5f;

    private Material gameOverMaterial;
    private Material normalMaterial;
    [HideInInspector]
    public Rigidbody rb;
    private bool inCollision;
    public bool digFirst = false;
    private MeshCollider sc;
    private SphereCollider scDigger;
    private RaycastHit hit;
    public float maxRayDistance = 0.25f;

    private bool isInAir;
    private int dropScore;

    private float _minSpeed = 40f, _maxSpeed = 250f;
    private Vector3 _punchScale;
    private bool _doPunch;
    private Vector3 ballScale;
    private GameObject punchBall;
    private float _speed;
    private bool changeRotation, startCoroutine;

    [HideInInspector]
    public GameObject hoop;

    /// <summary>
    /// Keeps one ball per scene in instance, and a second copy destroys itself and returns before
    /// touching instance.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
    }


    void Start()
    {
        ballScale = new Vector3(1.1f, 1.1f, 1.1f);

        digFirst = false;
        isInAir = true;

        startCoroutine = true;

        GetComponent<Renderer>().material = Manage.instance.themes[Manage.instance.picker].normalPlatformMat;

        sc = GetComponent<MeshCollider>();
        rb = GetComponent<Rigidbody>();
        scDigger = transform.GetChild(0).GetComponent<SphereCollider>();
        scDigger.enabled = false;

        gameOverMaterial = Manage.instance.themes[Manage.instance.picker].gameOverPlatformMat;
        normalMaterial = Manage.instance.themes[Manage.instance.picker].normalPlatformMat;


    }

    void Update()
    {

        // A tap counts only while the mesh collider is on (so not already digging), play has
        // started and the custom ad panel is hidden.
        if (Input.GetMouseButtonDown(0) && sc.enabled && UIManager.gameStarted && Manage.instance.adCustom.activeInHierarchy == false)
        {
            if (rb.velocity.y < 0)
            {
                // Physics.gravity.y is negative, so this adds one downward step of gravity scaled
                // by fallMultiplier minus one. With gravity -9.81, fallMultiplier 3 and a 0.02 s
                // frame, it takes about 0.39 off the vertical speed.
                rb.velocity += Vector3.up * Physics.gravity.y * (fallMultiplier - 1) * Time.deltaTime;
            }

            else if (rb.velocity.y > 0)
            {
                rb.velocity += Vector3.up * Physics.gravity.y * (fallMultiplier - 1) * Time.deltaTime;

            }

            Vibration.Vibrate(20);

            // Swapping colliders ends bouncing on the mesh, and the digger sphere takes over until
            // a hazard halt turns the mesh back on.
            sc.enabled = false;
            scDigger.enabled = true;
            digFirst = true;

        }

        // The flag set by a bounce is consumed here once, so each bounce starts exactly one punch
        // coroutine.
        if (_doPunch)
        {
            StartCoroutine(WaitForPunch());
            _doPunch = false;
        }

    }



    private void OnCollisionStay(Collision col)
    {
        // inCollision stays true until OnCollisionExit, so a resting contact reported every
        // physics step bounces only once.
        if (inCollision)
        {
            return;
        }
        _doPunch = true;
        // Velocity is zeroed before the impulse, so each bounce starts from the same upward speed
        // however fast the ball fell.
        rb.velocity = Vector3.zero;
        rb.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);

        ParticleManager.instance.InsSplashPr(this.gameObject);
        AudioManager.instance.SoundSplash();
        ParticleManager.instance.InsBounceRay(col.gameObject);

        // The hit object is kept for WaitForPunch, which shakes it and later resets its scale.
        punchBall = col.gameObject;


        //Degistirmek icin
        inCollision = true;
        changeRotation = true;

        // startCoroutine keeps a single rotation-changing coroutine running at a time.
        // OnTriggerStay re-arms it and clears changeRotation, which ends the loop; a loop still
        // waiting then is stopped here before the next one starts.
        if (changeRotation && startCoroutine)
        {
            hoop = col.gameObject;

            StopCoroutine("WaitForChangeRotation");
            StartCoroutine("WaitForChangeRotation");
        }

    }

    private void OnCollisionExit(Collision col)
    {
        inCollision = false;
    }

    void OnTriggerStay(Collider col)
    {

        // The first hoop breaks without checking digFirst, without moving the slider and without
        // spawning a platform.
        if (col.gameObject.tag == "FirstHoop")
        {
            BreakHoop(col.gameObject);
        }




        // Each normal fragment advances the progress slider by one and asks Manage to spawn one
        // more platform.
        if (col.gameObject.tag == "Normal")
        {
            Manage.instance.sliderInstance.value += 1;
            BreakHoop(col.gameObject);
            Manage.instance.SpawnNextPlatform();
        }


        else if (digFirst == true && col.gameObject.tag == "GameOver")
        {
            gameObject.SetActive(false);
            Manage.instance.GameOver();
        }
        else if (digFirst == false && col.gameObject.tag == "GameOver")
        {
            AudioManager.instance.SoundHalt();
            ParticleManager.instance.prCamParticles.gameObject.SetActive(false);





            Manage.instance.cam.transform.DOShakePosition(0.1f, 1f, 10, 90, false, true);

            Vibration.Vibrate(20);

            rb.velocity = Vector3.zero;
            sc.enabled = true;
            scDigger.enabled = false;

            // dropScore counts fragments broken since the last halt. A combo pays only from two
            // upward, so three breaks add a bonus 3 on top of the 1 each already scored.
            if (dropScore > 1)
            {
                ParticleManager.instance.InsTextCombo(dropScore);
                Manage.instance.AddScore(dropScore);
            }

            dropScore = 0;

        }

        // Reaching the object whose root has this name finishes the level and hides the ball.
        if (col.gameObject.transform.root.name == "Cube(Clone)")
        {
            Manage.instance.LevelUp();
            gameObject.SetActive(false);

        }

        // Any trigger contact ends the rotation loop and re-arms startCoroutine for the next
        // bounce.
        changeRotation = false;
        startCoroutine = true;
    }

    #region CustomFunctions

    void Explode(GameObject go)
    {
        AudioManager.instance.SoundPop();
        ParticleManager.instance.InsHoopExplode(go);
    }

    void BreakHoop(GameObject go)
    {

        // Each break scores 1 at once and also counts toward the current combo.
        Manage.instance.AddScore(1);
        dropScore += 1;

        ParticleManager.instance.prCamParticles.gameObject.SetActive(true);
        Explode(go);
        digFirst = false;
        // The whole hoop is deactivated through its root, not just the touched fragment.
        go.gameObject.transform.root.gameObject.SetActive(false);
    }

    private IEnumerator WaitForPunch()
    {
        // Negative x and z with positive y shake the first child thinner and taller. After one
        // second, the hit object's own scale is set to 1.1 on every axis.
        _punchScale = new Vector3(-0.25f, 0.25f, -0.25f);

        punchBall.transform.GetChild(0).transform.DOShakeScale(0.5f, _punchScale, 10, 45, true);

        yield return new WaitForSeconds(1f);

        punchBall.transform.localScale = ballScale;
    }


    void ChangeTorque()
    {
        // Spin is zeroed before new torque, so each change sets the rotation rather than adding to
        // it.
        hoop.transform.root.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

        // Flipping both bounds on every call alternates the direction. From the starting 40 to
        // 250, the first draw falls between -40 and -250, the next between 40 and 250, and so on.
        _minSpeed *= -1;
        _maxSpeed *= -1;

        _speed = Random.Range(_minSpeed, _maxSpeed);
        // Torque is about the ball's up axis and goes to the rigidbody on the hoop's root.
        hoop.transform.root.GetComponent<Rigidbody>().AddTorque(transform.up * _speed);
    }


    IEnumerator WaitForChangeRotation()
    {

        if (startCoroutine)
        {
            startCoroutine = false;

            // Each turn waits 1 s, reverses the spin and waits 3 s, so a hoop the ball keeps
            // bouncing on changes direction about every 4 s.
            while (changeRotation)
            {
                yield return new WaitForSeconds(1f);

                ChangeTorque();

                yield return new WaitForSeconds(3f);

            }
        }



    }
    #endregion
}
