/*
 * Player ghost with two states. While Stopped it eases toward its last snap point and rotates an
 * aim arrow; Space logs the position, launches it Moving along that direction and reverses the
 * rotation. While Moving it earns score over time and fades out, dying after MoveLifetime unless
 * something calls Snap to stop it. The shared instance that other scripts poll is cleared on
 * death. Outside menu mode it records replay positions and submits score and replay when it dies.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GhostBehaviour : MonoBehaviour
{
    public static GhostBehaviour i;

    [Header("Animation")]
    public Wanimation idle;
    public Wanimation move;

    [Header("Stats")]
    public float rotateSpeed;
    public float arrowDistance;
    public float moveSpeed;
    public float snapSpeed;
    public bool MenuMode;
    public float MoveLifetime = 4;

    public float maxX = 14f;

    public bool Dead
    {
        get { return dead; }
    }

    [Header("References")]
    public GameObject Arrow;
    public GameObject ArrowCenter;

    /// <summary>
    /// This is the rotation in degrees about z, where 0 points up. It starts at 180, pointing down.
    /// </summary>
    float currentAngle;
    /// <summary>
    /// Refreshed on every Stopped frame, so the Moving fade and lifetime count from the launch.
    /// </summary>
    float lastStandTime;
    bool dead;
    public float ScorePerSecond;
    ReplayData replayData;

    // components
    SpriteRenderer spriteRenderer;
    Wanimator animator;

    public enum GhostState
    {
        Stopped, Moving
    }

    public GhostState CurrentState { get; private set; }

    Vector3 CurrentDirection
    {
        get
        {
            // For example, 90 degrees turns up into (-1,0,0), which is left, and 180 gives down.
            return Quaternion.Euler(0f, 0f, currentAngle) * Vector3.up;
        }
    }

    public string ReplayData
    {
        get { return replayData.ToString(); }
    }

    Vector3 currentTargetPosition;

    bool cheatMode;
    public bool CheatMode
    {
        get
        {
            return cheatMode;
        }
    }

    void Start()
    {
        animator = GetComponent<Wanimator>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        CurrentState = GhostState.Stopped;
        currentAngle = 180;
        i = this;

        // The ghost starts as its own snap point so the Stopped lerp holds it still.
        currentTargetPosition = transform.position;

        ScoreManager.ResetScore();

        if (!MenuMode)
        {
            replayData = new ReplayData(GameSetup.CurrentSeed, NewGameSetup.Config.ScreenName);
        }
    }

    void Update()
    {
        // While dead or during the cutscene there is no input at all, Escape included.
        if (dead || CameraBehaviour.CutscenePlaying)
        {
            Arrow.SetActive(false);
            return;
        }

        // Cheat input is read first. Once cheat mode is on, the state machine and the x limit
        // below are skipped.
        CheatUpdate();

        if (!cheatMode)
        {
            switch (CurrentState)
            {
                case GhostState.Stopped: StoppedUpdate(); break;
                case GhostState.Moving: MovingUpdate(); break;
            }

            // death barrier
            if (Mathf.Abs(transform.position.x) > maxX) Die();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("Menu");
        }
    }

    void StoppedUpdate()
    {
        spriteRenderer.color = Color.white;
        Arrow.SetActive(true);

        // This is in degrees per second, and the sign flips on every launch.
        currentAngle += rotateSpeed * Time.deltaTime;
        Arrow.transform.position = ArrowCenter.transform.position + CurrentDirection * arrowDistance;
        // The arrow sits arrowDistance along the aim direction, turned 90 degrees past the aim
        // angle.
        Arrow.transform.rotation = Quaternion.Euler(0f, 0f, currentAngle + 90);

        animator.Animation = idle;
        transform.position = Vector3.Lerp(transform.position, currentTargetPosition, snapSpeed * Time.deltaTime);

        lastStandTime = Time.time;

        StoppedInputUpdate();
    }
    void StoppedInputUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // The snap point is logged rather than the eased position.
            LogReplayPos(currentTargetPosition);
            SoundJukebox.PlaySound("jump", 0.9f);
            CurrentState = GhostState.Moving;
            rotateSpeed = -rotateSpeed;
        }
    }

    void MovingUpdate()
    {
        Arrow.SetActive(false);

        transform.position += CurrentDirection * Time.deltaTime * moveSpeed;

        animator.Animation = move;

        ScoreManager.AddScore(ScorePerSecond * Time.deltaTime);

        // With MoveLifetime 4, the alpha is 0.5 after 2 s of moving and zero at 4 s, when Die is
        // called.
        spriteRenderer.color = Color.Lerp(Color.white, new Color(1f, 1f, 1f, 0f), (Time.time - lastStandTime) / MoveLifetime);
        if (Time.time > lastStandTime + MoveLifetime)
        {
            Die();
        }
    }

    void CheatUpdate()
    {
        // Z plus R moves to the next replay and Z plus Q turns on cheat mode, which nothing here
        // turns off.
        if (Input.GetKey(KeyCode.Z))
        {
            if (Input.GetKeyDown(KeyCode.R))
            {
                NewGameSetup.BumpNextReplay();
            } 
            else if (Input.GetKeyDown(KeyCode.Q))
            {
                cheatMode = true;
            }
        }
        if (cheatMode)
        {
            // WASD moves freely, and normalizing keeps diagonals at the same speed.
            Vector3 forward = Vector3.zero;
            if (Input.GetKey(KeyCode.W))
            {
                forward += Vector3.up;
            }
            if (Input.GetKey(KeyCode.S))
            {
                forward += Vector3.down;
            }
            if (Input.GetKey(KeyCode.D))
            {
                forward += Vector3.right;
            }
            if (Input.GetKey(KeyCode.A))
            {
                forward += Vector3.left;
            }
            transform.position += forward.normalized * moveSpeed * Time.deltaTime;
        }
    }

    /// <summary>
    /// Gravestones and the house call this to stop the ghost. It logs the target and makes it the
    /// point that StoppedUpdate eases toward.
    /// </summary>
    public void Snap(Vector3 target)
    {
        LogReplayPos(target);

        currentTargetPosition = target;

        CurrentState = GhostState.Stopped;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, 0.25f);
    }

    public void Die()
    {
        // Repeated calls do nothing, and so do calls while the ghost is disabled, such as during a
        // teleport or a scene fade.
        if (cheatMode || dead || !enabled) return;
        SoundJukebox.PlaySound("lose", 0.9f);

        ScoreManager.SaveScore();

        dead = true;
        // Clearing the instance makes the enemy, detectors, spawner and camera skip their updates
        // through their null checks.
        i = null;
        StartCoroutine(DieCoroutine());
        if (!MenuMode && !cheatMode)
        {
            // The final position is logged before the score is copied in and submitted.
            LogReplayPos();
            replayData.Score = ScoreManager.Score;
            StartCoroutine(NewGameSetup.Config.SubmitScoreCoroutine(Mathf.RoundToInt(ScoreManager.Score), replayData.ToString()));
        }
    }

    public void LogReplayPos()
    {
        LogReplayPos(transform.position);

    }
    public void LogReplayPos(Vector3 pos)
    {
        // Nothing is recorded in menu or cheat mode.
        if (MenuMode || cheatMode) return;
        replayData.AddPos(pos);
    }

    IEnumerator DieCoroutine()
    {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();

        float fadeTimer = 0;
        float fadeTime = 1;
        float flipTime = 0.2f;
        Color initialColor = spriteRenderer.color;
        while (fadeTimer < fadeTime)
        {
            spriteRenderer.color = Color.Lerp(initialColor, new Color(1f, 1f, 1f, 0f), fadeTimer / fadeTime);
            fadeTimer += Time.deltaTime;
            // The two lines flip the sprite every 0.1 s. At fadeTimer 0.05 the test is true, so it
            // is negated to false.
            spriteRenderer.flipX = fadeTimer % flipTime < flipTime / 2;
            spriteRenderer.flipX = !spriteRenderer.flipX;
            yield return new WaitForEndOfFrame();
        }

        float delay = 0.5f;
        yield return new WaitForSeconds(delay);

        // The menu reloads its own scene, while a game goes to NewGameScene, which picks the next
        // seed or replay.
        if (MenuMode)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
        else
        {
            SceneManager.LoadScene("NewGameScene");
        }
    }
}
