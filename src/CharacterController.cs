/*
 * Drives the character and cart animators, particles and voice from
 * GameController.Instance.gameplayState on every frame. InitializeCharacter has to run before
 * Update reaches the SELLING or WALKING cases. It caches child 0 as the character and child 1 as
 * the cart, records the character's starting local X, and reparents the walk, cook and steam
 * particles under this transform. In SELLING the character stops walking, shrinks, moves sideways
 * and regrows into the cook pose. WALKING plays a throttled voice and walk particles and reverses
 * that pose; END clears every animator flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterController : MonoBehaviour {

    /// <summary>
    /// Counts down only in WALKING. When it drops below zero it resets to VoiceCooldownDuration,
    /// and a voice plays if none is already playing. With the default 1.5 s, a voice starts at most
    /// once every 1.5 s.
    /// </summary>
    private float voiceCooldown;
    public float VoiceCooldownDuration = 1.5f;

    private GameObject cart;
    private GameObject character;

    private Animator charaAnim;
    private Animator cartAnim;

    /// <summary>
    /// Local X of the character captured in InitializeCharacter; WALKING tweens the character back
    /// to it when leaving the cook pose.
    /// </summary>
    private float charStartX;
    // Set while the shrink, move and grow out of the cook pose play, so they start only once.
    private bool isLeavingCook;

    private GameObject walkParticle;
    private GameObject cookParticle;
    private GameObject steamParticle;


	// Use this for initialization
	void Start () {
        voiceCooldown = VoiceCooldownDuration;
	}
	
	// Update is called once per frame
	void Update () {
        switch(GameController.Instance.gameplayState)
        {
            case GameController.GameplayState.START:
                break;
            case GameController.GameplayState.SELLING:
                // isWalking stays true until the 0.5 s delayed call fires, so this block runs on
                // each frame until then and every call sets the same flags. The cooldown reset
                // makes the first walking voice wait a full duration.
                if(charaAnim.GetBool("isWalking"))
                {
                    LeanTween.delayedCall(0.5f, () =>
                    {
                        charaAnim.SetBool("isWalking", false);
                        cartAnim.SetBool("isMoving", false);
                    });
                    voiceCooldown = VoiceCooldownDuration;
                }

                // isCooking is set straight after the tweens are queued, so this block runs once
                // per entry into the pose. Timing: after 1.3 s the character scales to zero over
                // 0.1 s and back to one over 0.1 s. At 1.35 s it moves to local X 1.75 and, when
                // that move ends, starts the cook particle.
                if(!charaAnim.GetBool("isCooking"))
                {
                    LeanTween.scale(character, new Vector3(0, 0), 0.1f).setOnComplete(() =>
                    {
                        LeanTween.scale(character, new Vector3(1, 1), 0.1f);
                    }).setDelay(1.3f);
                    charaAnim.SetBool("isCooking", true);
                    LeanTween.moveLocalX(character, 1.75f, 0.1f).setOnComplete(() =>
                    {
                        // Finds the cook particle by name under this transform, where
                        // InitializeCharacter reparented it.
                        Transform cookParticle = transform.Find("Particle - Cook");
                        if (!cookParticle.GetComponent<ParticleSystem>().isPlaying)
                            cookParticle.GetComponent<ParticleSystem>().Play();
                    }).setDelay(1.35f);
                }

                break;
            case GameController.GameplayState.WALKING:
                {
                    voiceCooldown -= Time.deltaTime;
                    if(voiceCooldown < 0)
                    {
                        voiceCooldown = VoiceCooldownDuration;
                        if (!TheSoundManager.Instance.VoiceAudioSource.isPlaying)
                            TheSoundManager.Instance.PlayVoice("Voice - Character");
                    }

                    // Walk particles start only while isWalking is set; cook particles are stopped
                    // on any WALKING frame.
                    if(!walkParticle.GetComponent<ParticleSystem>().isPlaying && charaAnim.GetBool("isWalking"))
                    {
                        walkParticle.GetComponent<ParticleSystem>().Play();
                    }
                    if(cookParticle.GetComponent<ParticleSystem>().isPlaying)
                    {
                        cookParticle.GetComponent<ParticleSystem>().Stop();
                    }

                    // isLeavingCook blocks retriggering during a sequence of about 0.7 s. The
                    // character shrinks from 0.1 s to 0.2 s and moves back to charStartX from 0.2
                    // s to 0.3 s while at zero scale. It regrows from 0.6 s to 0.7 s, and then the
                    // flags switch to walking.
                    if (charaAnim.GetBool("isCooking") && !isLeavingCook)
                    {
                        isLeavingCook = true;
                        LeanTween.scale(character, new Vector3(0, 0), 0.1f).setOnComplete(() =>
                        {
                            LeanTween.scale(character, new Vector3(1, 1), 0.1f).setOnComplete(() =>
                            {
                                isLeavingCook = false;
                                charaAnim.SetBool("isCooking", false);
                                charaAnim.SetBool("isWalking", true);
                                cartAnim.SetBool("isMoving", true);
                            }).setDelay(0.4f);
                        }).setDelay(0.1f);
                        LeanTween.moveLocalX(character, charStartX, 0.1f).setDelay(0.2f);
                    }
                    else if(!charaAnim.GetBool("isCooking") && !charaAnim.GetBool("isWalking"))
                    {
                        charaAnim.SetBool("isCooking", true);
                        LeanTween.delayedCall(0.5f, () =>
                        {
                            charaAnim.SetBool("isCooking", false);
                            charaAnim.SetBool("isWalking", true);
                            cartAnim.SetBool("isMoving", true);
                        });
                    }
                }
                break;
            case GameController.GameplayState.END:
                {
                    charaAnim.SetBool("isWalking", false);
                    charaAnim.SetBool("isCooking", false);
                    cartAnim.SetBool("isMoving", false);
                    break;
                }
        }

    }

    /// <summary>
    /// Must be called before Update runs in SELLING or WALKING, since those cases use the animators
    /// and particles cached here. It relies on child 0 being the character and child 1 the cart.
    /// Scene objects with these exact particle names must also exist: GameObject.Find returns null
    /// otherwise, and the following line throws.
    /// </summary>
    public void InitializeCharacter()
    {
        cart = transform.GetChild(1).gameObject;
        character = transform.GetChild(0).gameObject;
        charaAnim = character.GetComponent<Animator>();
        cartAnim = cart.GetComponent<Animator>();
        charStartX = transform.GetChild(0).localPosition.x;

        walkParticle = GameObject.Find("Particle - Walk");
        // Reparenting makes each particle follow this transform; the local positions that follow
        // are relative to it.
        walkParticle.transform.parent = transform;
        walkParticle.transform.localPosition = new Vector3(0f, -1.2f, 0f);
        cookParticle = GameObject.Find("Particle - Cook");
        cookParticle.transform.parent = transform;
        cookParticle.transform.localPosition = new Vector3(1.8f, 0f, 1.14f);
        steamParticle = GameObject.Find("Particle - Steam");
        steamParticle.transform.parent = transform;
        steamParticle.transform.localPosition = new Vector3(1.8f, -0.02f, 1.14f);
        steamParticle.GetComponent<ParticleSystem>().Play();
    }
}
