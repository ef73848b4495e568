/*
 * Controls the animator on the first child; PlayClockAnimation needs Start to have cached that
 * animator first.
 */
using UnityEngine;

public class ClockUI : MonoBehaviour {

    private Animator clockArrowAnim;

	// Use this for initialization
	void Start () {
        clockArrowAnim = transform.GetChild(0).GetComponent<Animator>();
	}

    public void PlayClockAnimation(bool isPlay, float speed)
    {
        clockArrowAnim.SetBool("isPlaying", isPlay);
        // Starting resets the child's rotation and restarts the arrow clip from time 0 at the
        // given speed; stopping only clears isPlaying.
        if (isPlay)
        {
            transform.GetChild(0).transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            clockArrowAnim.Play("Animation - Clock Arrow Idle", 0, 0f);
            clockArrowAnim.Play("Animation - Clock Arrow", 0, 0f);
            clockArrowAnim.speed = speed;
        }
    }

	// Update is called once per frame
	void Update () {
	    
	}
}
