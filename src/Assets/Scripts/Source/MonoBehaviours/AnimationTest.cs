/*
 * Drives an Animator on the same GameObject from mouse and Space input, and plays the state that
 * matches currentAnimation on every frame. Input is read after Play, so a press only changes the
 * animation on the next frame; Space is checked last, so it overrides a mouse change made in the
 * same frame.
 */
using UnityEngine;

public class AnimationTest : MonoBehaviour {
    private Animator _Animator;
    public CurrentAnimation currentAnimation;
    public AnimationInfo[] info;
    public enum CurrentAnimation { idle, squat, jump, land };

    public bool isPlaying;

	// Use this for initialization
	void Start () {
        
        _Animator = gameObject.GetComponent<Animator>();
	}

	// Update is called once per frame
	void Update () {
        switch(currentAnimation)
        {
            case CurrentAnimation.idle:
                _Animator.Play("Breathe");
                break;
            case CurrentAnimation.squat:
                _Animator.Play("Squat");
                break;
            case CurrentAnimation.jump:
                _Animator.Play("Jump");
                break;
            case CurrentAnimation.land:
                _Animator.Play("Landing");
                break;
            default:
                _Animator.Play("Breathe");
                break;
        }

        // Refreshes the public info array on every frame from layer 0's current clip state.
        info = _Animator.GetCurrentAnimationClipState(0);

        if(Input.GetMouseButtonDown(0))
        {
            
            currentAnimation = CurrentAnimation.squat;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            currentAnimation = CurrentAnimation.jump;
        }

        if(Input.GetKeyDown(KeyCode.Space))
        {
            currentAnimation = CurrentAnimation.land;
        }

        // True until layer 0's current state passes 99% of its length; on looping states
        // normalizedTime keeps growing past 1.
        isPlaying = _Animator.GetCurrentAnimatorStateInfo(0).normalizedTime <= .99f;
	}
}
