/*
 * Provides keyboard controls for testing Spine character animations. Update moves the main
 * skeleton with the arrow keys, switching its animationName between Walk and Idle. It maps letter
 * keys to single or chained animations on track 0, and two keys start coroutines that time an
 * attack or a skill against a second skeleton, with effect skeletons playing alongside.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class spine_action_test : MonoBehaviour {

    public SkeletonAnimation _spineObj;
    public SkeletonAnimation _spineObjB;
    public SkeletonAnimation _effectObj;
    public SkeletonAnimation _effectObjB;
    public SkeletonAnimation _effectObjC;

    /// <summary>
    /// Movement speed in local units per second; each frame adds speed × Time.deltaTime. For
    /// example, speed 3 at 60 fps moves 0.05 units per frame.
    /// </summary>
    public float speed;


    // Update is called once per frame
    void Update () {

        // Key-up is checked before the held-key checks. If one arrow is released while another is
        // still held, the animation is reset to Idle and then set back to Walk in the same frame.
        if(Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.LeftArrow) || Input.GetKeyUp(KeyCode.UpArrow) || Input.GetKeyUp(KeyCode.DownArrow))
        {
            _spineObj.animationName = "Idle";
        }

        // The four checks are independent, so two held arrows add both offsets. Moving diagonally
        // covers about 1.41 × speed per second, and opposite arrows cancel each other out.
        if (Input.GetKey(KeyCode.RightArrow))
        {
            _spineObj.transform.localPosition += new Vector3(speed * Time.deltaTime, 0, 0);
            _spineObj.animationName = "Walk";
        }
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            _spineObj.transform.localPosition += new Vector3(speed * -Time.deltaTime, 0, 0);
            _spineObj.animationName = "Walk";
        }
        if (Input.GetKey(KeyCode.UpArrow))
        {
            _spineObj.transform.localPosition += new Vector3(0, speed * Time.deltaTime, 0);
            _spineObj.animationName = "Walk";
        }
        if (Input.GetKey(KeyCode.DownArrow))
        {
            _spineObj.transform.localPosition += new Vector3(0, -speed * Time.deltaTime, 0);
            _spineObj.animationName = "Walk";
        }

        if (Input.GetKeyDown(KeyCode.A))
        {
            StartCoroutine(AttackStart());
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            _spineObj.state.SetAnimation(0, "Talk", true);
        }

        if (Input.GetKeyDown(KeyCode.D))
        {
            _spineObj.state.SetAnimation(0, "Idle", true);
        }

        if (Input.GetKeyDown(KeyCode.Q))
        {
            _spineObj.state.SetAnimation(0, "Skill", false);
            // SetAnimation replaces track 0 at once, and AddAnimation queues the looping Idle
            // behind the one-shot animation, so the character returns to Idle without further
            // calls.
            _spineObj.state.AddAnimation(0, "Idle", true, 0f);
        }

        if (Input.GetKeyDown(KeyCode.W))
        {
            _spineObj.state.SetAnimation(0, "Win", false);
            _spineObj.state.AddAnimation(0, "Idle", true, 0f);
        }

        if (Input.GetKeyDown(KeyCode.E))
        {
            _spineObj.state.SetAnimation(0, "Engage", false);
            _spineObj.state.AddAnimation(0, "Idle", true, 0f);
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            _spineObj.state.SetAnimation(0, "Death", false);
            _spineObj.state.AddAnimation(0, "Idle", true, 0f);
        }

        if (Input.GetKeyDown(KeyCode.F))
        {
            // Queues a chain with no looping entry: Hit, Attack_F, Idle, Skill, Idle, Death. The
            // track plays through once, with Death queued last.
            _spineObj.state.SetAnimation(0, "Hit", false);
            _spineObj.state.AddAnimation(0, "Attack_F", false, 0f);
            _spineObj.state.AddAnimation(0, "Idle", false, 0f);
            _spineObj.state.AddAnimation(0, "Skill", false, 0f);
            _spineObj.state.AddAnimation(0, "Idle", false, 0f);
            _spineObj.state.AddAnimation(0, "Death", false, 0f);
        }

        if (Input.GetKeyDown(KeyCode.Z))
        {
            StartCoroutine(SkillStart());
        }
    }

    /// <summary>
    /// The effect starts at 0s, the attacker's Attack_F at 0.2s, and the target's Hit together with
    /// the third effect at 0.5s.
    /// </summary>
    IEnumerator SkillStart()
    {
        _effectObj.state.SetAnimation(0, "Ani_Start", false);
        _effectObj.state.AddAnimation(0, "Idle", true, 0f);
        yield return new WaitForSeconds(0.2f);
        _spineObj.state.SetAnimation(0, "Attack_F", false);
        _spineObj.state.AddAnimation(0, "Idle", true, 0f);
        yield return new WaitForSeconds(0.3f);
        _spineObjB.state.SetAnimation(0, "Hit", false);
        _spineObjB.state.AddAnimation(0, "Idle", true, 0f);
        _effectObjC.state.SetAnimation(0, "Ani_Start", false);
        _effectObjC.state.AddAnimation(0, "Idle", true, 0f);
    }

    /// <summary>
    /// The target's Hit and the hit effect start 0.33s after Attack_F. Each A press starts a
    /// separate coroutine, so quick presses overlap.
    /// </summary>
    IEnumerator AttackStart()
    {
        _spineObj.state.SetAnimation(0, "Attack_F", false);
        _spineObj.state.AddAnimation(0, "Idle", true, 0f);
        yield return new WaitForSeconds(0.33f);
        _spineObjB.state.SetAnimation(0, "Hit", false);
        _spineObjB.state.AddAnimation(0, "Idle", true, 0f);
        _effectObjB.state.SetAnimation(0, "Ani_Start", false);
        _effectObjB.state.AddAnimation(0, "Idle", true, 0f);
    }
}
