/*
 * Plays a scripted party dialogue as soon as the object starts: cinema bars slide in, three Spine
 * heroes appear, fifteen lines are shown through four speech-bubble slots, then the heroes leave
 * and the bars slide out. Story1010 drives the timeline and starts one HeroSpeechDialogueBox
 * coroutine per line. Each box coroutine owns its slot's bubble, name label and dialogue label.
 * Lines in different slots can overlap, while lines in the same slot are timed so they do not.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class dungeon_dialogue_test : MonoBehaviour {

    /// <summary>
    /// Needs an Animator with cinemaview_in and cinemaview_out states, played at the start and end
    /// of the scene.
    /// </summary>
    public GameObject _cinemaviewBar;

    /// <summary>
    /// Bubble containers for slots one to four. Each is activated and animated by the matching box
    /// coroutine and stays active after its DisappearObj animation; the next call in that slot
    /// replays AppearObj.
    /// </summary>
    public GameObject _speechbubble1;
    public GameObject _speechbubble2;
    public GameObject _speechbubble3;
    public GameObject _speechbubble4;

    /// <summary>
    /// Name labels. Each object must carry a UILabel, whose text is set when a line starts and
    /// cleared to empty when it ends.
    /// </summary>
    public GameObject _heroName1;
    public GameObject _heroName2;
    public GameObject _heroName3;
    public GameObject _heroName4;

    /// <summary>
    /// Dialogue labels. Each needs a UILabel and is switched on and off once per line.
    /// </summary>
    public GameObject _heroDialogue1;
    public GameObject _heroDialogue2;
    public GameObject _heroDialogue3;
    public GameObject _heroDialogue4;

    /// <summary>
    /// There are three hero objects for four speech slots. Each needs a SkeletonAnimation with
    /// Appear, Idle and Disappear animations.
    /// </summary>
    public GameObject _heroObj1;
    public GameObject _heroObj2;
    public GameObject _heroObj3;

    // Use this for initialization
    void Start () {
        // 던전 진입 시 대화 연출
        StartCoroutine(Story1010());

    }

    /// <summary>
    /// 던전 진입 대화 연출 스토리
    /// </summary>
    /// <returns></returns>
    IEnumerator Story1010()
    {
        // Timeline before the first line: the bars start at 1.0s, the heroes appear at 2.0s, 2.3s
        // and 2.6s, and the first line starts at 3.6s.
        yield return new WaitForSeconds(1f);
        _cinemaviewBar.GetComponent<Animator>().Play("cinemaview_in");
        yield return new WaitForSeconds(1f);

        _heroObj1.SetActive(true);
        // Appear plays once, then Idle is queued to loop behind it, so each hero settles into Idle
        // without further calls.
        _heroObj1.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "Appear", false);
        _heroObj1.GetComponent<SkeletonAnimation>().state.AddAnimation(0, "Idle", true, 0f);
        yield return new WaitForSeconds(0.3f);

        _heroObj2.SetActive(true);
        _heroObj2.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "Appear", false);
        _heroObj2.GetComponent<SkeletonAnimation>().state.AddAnimation(0, "Idle", true, 0f);
        yield return new WaitForSeconds(0.3f);

        _heroObj3.SetActive(true);
        _heroObj3.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "Appear", false);
        _heroObj3.GetComponent<SkeletonAnimation>().state.AddAnimation(0, "Idle", true, 0f);
        yield return new WaitForSeconds(1f);

        // Each line is started without waiting for it to finish. A box coroutine runs 4.1s (0.5 +
        // 0.3 + 3 + 0.3), and the next line starts 3.7s later. Consecutive lines in the same slot
        // stay apart because the second call's 0.5s lead-in puts its first write at 4.2s, just
        // after the first call clears its labels at 4.1s. Shortening either delay would let two
        // calls write to one label at the same time.
        StartCoroutine(HeroSpeechDialogueBox1("악타이온", "여기저기 전쟁이 나서 일거리가 많다던데,   왜 우리 용병단만 일이 없는 걸까요?"));
        yield return new WaitForSeconds(3.7f);
        
        StartCoroutine(HeroSpeechDialogueBox3("테시아", "몰라서 그래요? 대장 때문이잖아요!"));
        yield return new WaitForSeconds(3.7f);
        
        StartCoroutine(HeroSpeechDialogueBox1("악타이온", "역시 그런 거겠죠... 대장님은 의뢰가 있는 곳이면 어디든, 어떻게든, 피해가시니까요..."));
        yield return new WaitForSeconds(3.7f);
        
        StartCoroutine(HeroSpeechDialogueBox2("형수는 킬러", "절대, 맹세코! 일부러 그러는 게 아니다. 테시아."));
        yield return new WaitForSeconds(3.7f);
        
        StartCoroutine(HeroSpeechDialogueBox2("형수는 킬러", "그냥 운명이 편한 길로 인도한달까? 이피클레스, 지도 좀 줘 봐."));
        yield return new WaitForSeconds(3.7f);
        
        StartCoroutine(HeroSpeechDialogueBox4("이피클레스", "대장님, 이쪽 길이면 아무런 의뢰가 없을 것 같습니다"));
        yield return new WaitForSeconds(3.7f);
        
        StartCoroutine(HeroSpeechDialogueBox2("형수는 킬러", "흠, 이 길에서 운명이 느껴지는군. 좋았어. 이번에는 이 길로 가지!"));
        yield return new WaitForSeconds(3.7f);
        
        StartCoroutine(HeroSpeechDialogueBox3("테시아", "대장, 됐어. 벌써 정해놨거든. 여기 있는 부지런한 모험가의 주점."));
        yield return new WaitForSeconds(3.7f);
        
        StartCoroutine(HeroSpeechDialogueBox3("테시아", "어때, 돈 냄새가 확 풍기는 게, 딱 좋지?"));
        yield return new WaitForSeconds(3.7f);
        
        StartCoroutine(HeroSpeechDialogueBox2("형수는 킬러", "난 별론데? 무지 귀찮아 보여서 말이야. 안 그래, 이피클레스?"));
        yield return new WaitForSeconds(3.7f);
        
        StartCoroutine(HeroSpeechDialogueBox4("이피클레스", "물론이죠. 사나이라면 굵직굵직한 의뢰를 받아야지요."));
        yield return new WaitForSeconds(3.7f);
        
        StartCoroutine(HeroSpeechDialogueBox3("테시아", "밀린 급여 받기 싫죠, 이피클레스?"));
        yield return new WaitForSeconds(3.7f);
        
        StartCoroutine(HeroSpeechDialogueBox4("이피클레스", "아, 그게... 대장님, 역시 주점이 좋을 것 같습니다."));
        yield return new WaitForSeconds(3.7f);
        
        StartCoroutine(HeroSpeechDialogueBox4("이피클레스", "트로이젠의 주점이니 딱 적당한 거 같습니다만?"));
        yield return new WaitForSeconds(3.7f);
        
        // The last wait is 4.5s instead of 3.7s, so the final 4.1s box finishes before the heroes
        // start leaving.
        StartCoroutine(HeroSpeechDialogueBox3("테시아", "대장, 그럼 출발 하는 거지?"));
        yield return new WaitForSeconds(4.5f);


        // Each hero gets 0.3s of its Disappear animation before its object is switched off, so the
        // three departures happen one after another.
        _heroObj1.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "Disappear", false);
        yield return new WaitForSeconds(0.3f);
        _heroObj1.SetActive(false);

        _heroObj2.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "Disappear", false);
        yield return new WaitForSeconds(0.3f);
        _heroObj2.SetActive(false);

        _heroObj3.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "Disappear", false);
        yield return new WaitForSeconds(0.3f);
        _heroObj3.SetActive(false);


        // The bars slide out 1s after the third hero is hidden.
        yield return new WaitForSeconds(1f);
        _cinemaviewBar.GetComponent<Animator>().Play("cinemaview_out");
    }

    /// <summary>
    /// 등장인물1 말풍선 대화 애니메이션
    /// </summary>
    /// <param name="_heroName">등장인물 이름</param>
    /// <param name="_heroDialogue">등장인물 말</param>
    /// <returns></returns>
    IEnumerator HeroSpeechDialogueBox1(string _heroName, string _heroDialogue)
    {
        // After a 0.5s lead-in, the speaker's name is written before the bubble is activated, so
        // the bubble appears already showing the name.
        yield return new WaitForSeconds(0.5f);
        _heroName1.GetComponent<UILabel>().text = _heroName;
        _speechbubble1.SetActive(true);
        _speechbubble1.GetComponent<Animator>().Play("AppearObj");
        yield return new WaitForSeconds(0.3f);
        // The dialogue text is assigned before a TypewriterEffect component is added by name and
        // the label is activated. Each call adds one such component.
        _heroDialogue1.GetComponent<UILabel>().text = _heroDialogue;
        _heroDialogue1.AddComponent("TypewriterEffect");
        _heroDialogue1.SetActive(true);
        // The text stays up for 3s, then gets 0.3s of DisappearObj before both labels are cleared
        // and the dialogue label is hidden.
        yield return new WaitForSeconds(3f);
        _speechbubble1.GetComponent<Animator>().Play("DisappearObj");
        yield return new WaitForSeconds(0.3f);
        _heroName1.GetComponent<UILabel>().text = string.Empty;
        _heroDialogue1.GetComponent<UILabel>().text = string.Empty;
        _heroDialogue1.SetActive(false);
    }

    /// <summary>
    /// 등장인물2 말풍선 대화 애니메이션
    /// </summary>
    /// <param name="_heroName">등장인물 이름</param>
    /// <param name="_heroDialogue">등장인물 말</param>
    /// <returns></returns>
    IEnumerator HeroSpeechDialogueBox2(string _heroName, string _heroDialogue)
    {
        // Same sequence as HeroSpeechDialogueBox1, bound to slot two's bubble and labels.
        yield return new WaitForSeconds(0.5f);
        _heroName2.GetComponent<UILabel>().text = _heroName;
        _speechbubble2.SetActive(true);
        _speechbubble2.GetComponent<Animator>().Play("AppearObj");
        yield return new WaitForSeconds(0.3f);
        _heroDialogue2.GetComponent<UILabel>().text = _heroDialogue;
        _heroDialogue2.AddComponent("TypewriterEffect");
        _heroDialogue2.SetActive(true);
        yield return new WaitForSeconds(3f);
        _speechbubble2.GetComponent<Animator>().Play("DisappearObj");
        yield return new WaitForSeconds(0.3f);
        _heroName2.GetComponent<UILabel>().text = string.Empty;
        _heroDialogue2.GetComponent<UILabel>().text = string.Empty;
        _heroDialogue2.SetActive(false);
    }

    /// <summary>
    /// 등장인물3 말풍선 대화 애니메이션
    /// </summary>
    /// <param name="_heroName">등장인물 이름</param>
    /// <param name="_heroDialogue">등장인물 말</param>
    /// <returns></returns>
    IEnumerator HeroSpeechDialogueBox3(string _heroName, string _heroDialogue)
    {
        // Same sequence as HeroSpeechDialogueBox1, bound to slot three's bubble and labels.
        yield return new WaitForSeconds(0.5f);
        _heroName3.GetComponent<UILabel>().text = _heroName;
        _speechbubble3.SetActive(true);
        _speechbubble3.GetComponent<Animator>().Play("AppearObj");
        yield return new WaitForSeconds(0.3f);
        _heroDialogue3.GetComponent<UILabel>().text = _heroDialogue;
        _heroDialogue3.AddComponent("TypewriterEffect");
        _heroDialogue3.SetActive(true);
        yield return new WaitForSeconds(3f);
        _speechbubble3.GetComponent<Animator>().Play("DisappearObj");
        yield return new WaitForSeconds(0.3f);
        _heroName3.GetComponent<UILabel>().text = string.Empty;
        _heroDialogue3.GetComponent<UILabel>().text = string.Empty;
        _heroDialogue3.SetActive(false);
    }

    /// <summary>
    /// 등장인물4 말풍선 대화 애니메이션
    /// </summary>
    /// <param name="_heroName">등장인물 이름</param>
    /// <param name="_heroDialogue">등장인물 말</param>
    /// <returns></returns>
    IEnumerator HeroSpeechDialogueBox4(string _heroName, string _heroDialogue)
    {
        // Same sequence as HeroSpeechDialogueBox1, bound to slot four's bubble and labels.
        yield return new WaitForSeconds(0.5f);
        _heroName4.GetComponent<UILabel>().text = _heroName;
        _speechbubble4.SetActive(true);
        _speechbubble4.GetComponent<Animator>().Play("AppearObj");
        yield return new WaitForSeconds(0.3f);
        _heroDialogue4.GetComponent<UILabel>().text = _heroDialogue;
        _heroDialogue4.AddComponent("TypewriterEffect");
        _heroDialogue4.SetActive(true);
        yield return new WaitForSeconds(3f);
        _speechbubble4.GetComponent<Animator>().Play("DisappearObj");
        yield return new WaitForSeconds(0.3f);
        _heroName4.GetComponent<UILabel>().text = string.Empty;
        _heroDialogue4.GetComponent<UILabel>().text = string.Empty;
        _heroDialogue4.SetActive(false);
    }
}
