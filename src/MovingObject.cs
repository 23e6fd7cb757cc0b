using UnityEngine;

/// <summary>
/// Base for items that fall down the conveyor. Update moves them downward at the mode's GameSpeed
/// while they are moving and the game is neither paused nor over. Break marks an item destroyed,
/// hides its shadow and plays its sound. ResetObject parks it off-screen, ready for reuse.
/// Subclasses override these hooks and the trigger handler.
/// </summary>
public abstract class MovingObject : MonoBehaviour {
    public GameObject Shadow;

    protected GameController GameDelegate;

    public bool Destroyed { get; set; }
    private bool Move { get; set; }

    private AudioSource AudioSource;

    public Vector3 destination;

    // Use this for initialization
    protected virtual void Start() {
        GameDelegate = FindObjectOfType<GameController>();
        AudioSource = GetComponent<AudioSource>();
    }

    protected virtual void Awake() {
    }

    // Update is called once per frame
    protected virtual void Update() {
        if (Move) {
            if (!GameDelegate.CurrentGameMode.IsPause && !GameDelegate.CurrentGameMode.IsGameOver) {
                // Example: at a GameSpeed of 5 and a frame time of 0.016 s, the item falls 0.08
                // units.
                transform.position += Vector3.down * GameDelegate.CurrentGameMode.GameSpeed * Time.smoothDeltaTime;
            }
        }
    }

    public virtual void SetShadow() {
        // Converts the z rotation minus 45 degrees to radians. At z = 45 the angle is 0, so the
        // shadow sits at (0, -0.1).
        float angle = (transform.eulerAngles.z - 45) * Mathf.PI / 180;

        Shadow.transform.localPosition = new Vector3(
                Mathf.Sin(angle) * -0.1f,
                Mathf.Cos(angle) * -0.1f,
                0);
    }

    public virtual void MoveObject() {
        // The destination is stored, but Update moves by speed and does not read it.
        destination = new Vector3(transform.position.x, -20f, 0);
        Move = true;
    }

    public virtual void Break() {

        Destroyed = true;
        Shadow.SetActive(false);

        AudioSource.Play();
        // Drawn at order 1, below the reset order of 3, so broken items fall behind whole ones.
        GetComponent<SpriteRenderer>().sortingOrder = 1;
    }

    public virtual void ResetObject() {
        GetComponent<SpriteRenderer>().sortingOrder = 3;
        // Parks the item off-screen and stops it, and clears Destroyed so it can be broken again.
        transform.position = new Vector3(-16f, 9f, 0f);
        Move = false;
        Shadow.SetActive(true);
        Destroyed = false;
    }

    protected virtual void OnTriggerEnter2D(Collider2D other) {

    }
}
