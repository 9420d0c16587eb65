/*
 * Stages three enchant result animations as coroutines: success, failure, and failure with a
 * protection item. Each one hides the enchant UI and shows the effect background. It then runs the
 * same 4.1s hammer-and-shake lead-in before branching into its own ending, which always finishes
 * by showing the OK button. Effects are spawned with Instantiate from the prefab fields, and the
 * item frame's Animator must have a ShakeObj state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class enchant_test : MonoBehaviour {

    public GameObject _enchantUi;               // 강화 액티브 
    public GameObject _enchantEffectUi;         // 강화 배경 액티브

    public GameObject _itemFrameObj;            // 강화할 아이템
    public GameObject _hammerFxObj;             // 망치 FX
    public GameObject _successFxObj;            // 강화 성공 FX
    public GameObject _successDustFxObj;        // 강화 성공 파편 FX
    public GameObject _successUi;               // 강화 성공 Ui
    public GameObject _failFxObj;               // 강화 실패 FX
    public GameObject _failDustFxObj;           // 강화 실패 파편 FX
    public GameObject _failUi;                  // 강화 실패 Ui
    public GameObject _failItemCrack;           // 아이템 금간 상태
    public GameObject _failItemCrackFxObj;      // 아이템 금감 FX
    public GameObject _failItemProtectedFxObj;  // 강화 보호 FX
    public GameObject _failItemProtectedUi;     // 강화 보호 Ui
    /// <summary>
    /// Protection box, shown only in the protected-failure sequence, from 4.8s to 6.8s.
    /// </summary>
    public GameObject _itemProtectBoxObj;


    /// <summary>
    /// Switched on last in every sequence. None of the coroutines switches it or the result UIs
    /// back off.
    /// </summary>
    public GameObject _bnOkObj;                 // Ui 확인버튼

    /// <summary>
    /// 강화 성공 연출
    /// </summary>
    /// <returns></returns>
    IEnumerator EnchantSuccess()
    {
        _enchantUi.SetActive(false);                // 강화 비활성
        _enchantEffectUi.SetActive(true);           // 연출 배경 활성

        // Lead-in timing from the start: hammer effects spawn at 1.0s, 1.8s and 2.6s, and the
        // frame shakes at 1.1s, 1.9s, 2.6s, 3.3s, 3.6s, 3.9s and 4.1s. The last three shakes come
        // without a hammer and closer together.
        yield return new WaitForSeconds(1f);
        // Each Instantiate call creates a clone with no parent, placed at the prefab's own stored
        // position and rotation.
        GameObject _hammerFxObjClone = Instantiate(_hammerFxObj) as GameObject;
        yield return new WaitForSeconds(0.1f);
        _itemFrameObj.GetComponent<Animator>().Play("ShakeObj");
        yield return new WaitForSeconds(0.7f);
        _hammerFxObjClone = Instantiate(_hammerFxObj) as GameObject;
        yield return new WaitForSeconds(0.1f);
        _itemFrameObj.GetComponent<Animator>().Play("ShakeObj");
        yield return new WaitForSeconds(0.7f);
        _hammerFxObjClone = Instantiate(_hammerFxObj) as GameObject;
        _itemFrameObj.GetComponent<Animator>().Play("ShakeObj");
        yield return new WaitForSeconds(0.7f);
        _itemFrameObj.GetComponent<Animator>().Play("ShakeObj");
        yield return new WaitForSeconds(0.3f);
        _itemFrameObj.GetComponent<Animator>().Play("ShakeObj");
        yield return new WaitForSeconds(0.3f);
        _itemFrameObj.GetComponent<Animator>().Play("ShakeObj");
        yield return new WaitForSeconds(0.2f);
        _itemFrameObj.GetComponent<Animator>().Play("ShakeObj");
        yield return new WaitForSeconds(0.7f);
        // Result beat at 4.8s: a final shake plays and both success effects spawn together. The
        // success UI follows at 5.1s and the OK button at 6.6s.
        _itemFrameObj.GetComponent<Animator>().Play("ShakeObj");

        GameObject _successFxObjClone = Instantiate(_successFxObj) as GameObject;
        GameObject _successDustFxObjClone = Instantiate(_successDustFxObj) as GameObject;

        yield return new WaitForSeconds(0.3f);
        _successUi.SetActive(true);                 // 강화 성공 Ui 활성
        yield return new WaitForSeconds(1.5f);
        _bnOkObj.SetActive(true);
    }

    /// <summary>
    /// 강화 실패 연출
    /// </summary>
    /// <returns></returns>
    IEnumerator EnchantFail()
    {
        // Matches EnchantSuccess up to 4.1s; only the ending after that differs.
        _enchantUi.SetActive(false);                // 강화 비활성
        _enchantEffectUi.SetActive(true);           // 연출 배경 활성

        yield return new WaitForSeconds(1f);
        GameObject _hammerFxObjClone = Instantiate(_hammerFxObj) as GameObject;
        yield return new WaitForSeconds(0.1f);
        _itemFrameObj.GetComponent<Animator>().Play("ShakeObj");
        yield return new WaitForSeconds(0.7f);
        _hammerFxObjClone = Instantiate(_hammerFxObj) as GameObject;
        yield return new WaitForSeconds(0.1f);
        _itemFrameObj.GetComponent<Animator>().Play("ShakeObj");
        yield return new WaitForSeconds(0.7f);
        _hammerFxObjClone = Instantiate(_hammerFxObj) as GameObject;
        _itemFrameObj.GetComponent<Animator>().Play("ShakeObj");
        yield return new WaitForSeconds(0.7f);
        _itemFrameObj.GetComponent<Animator>().Play("ShakeObj");
        yield return new WaitForSeconds(0.3f);
        _itemFrameObj.GetComponent<Animator>().Play("ShakeObj");
        yield return new WaitForSeconds(0.3f);
        _itemFrameObj.GetComponent<Animator>().Play("ShakeObj");
        yield return new WaitForSeconds(0.2f);
        _itemFrameObj.GetComponent<Animator>().Play("ShakeObj");
        yield return new WaitForSeconds(0.7f);
        // At 4.8s the crack overlay turns on together with a shake and the crack effect. At 5.8s
        // the break effects spawn, and the item frame is deactivated in the same frame as its last
        // shake, so the frame disappears at that moment.
        _failItemCrack.SetActive(true);
        _itemFrameObj.GetComponent<Animator>().Play("ShakeObj"); 
        GameObject _failItemCrackFxObjClone = Instantiate(_failItemCrackFxObj) as GameObject;
        yield return new WaitForSeconds(1f);
        GameObject _failFxObjClone = Instantiate(_failFxObj) as GameObject;
        GameObject _failDustFxObjClone = Instantiate(_failDustFxObj) as GameObject;
        _itemFrameObj.GetComponent<Animator>().Play("ShakeObj");
        _itemFrameObj.SetActive(false);
        // The fail UI appears at 7.3s and the OK button at 8.8s.
        yield return new WaitForSeconds(1.5f);
        _failUi.SetActive(true);                    // 강화 실패 Ui 활성
        yield return new WaitForSeconds(1.5f);
        _bnOkObj.SetActive(true);
    }

    /// <summary>
    /// 강화 실패, 보호권 사용시 연출
    /// </summary>
    /// <returns></returns>
    IEnumerator EnchantFailItemProtected()
    {
        _enchantUi.SetActive(false);                // 강화 비활성
        _enchantEffectUi.SetActive(true);           // 연출 배경 활성 

        yield return new WaitForSeconds(1f);
        GameObject _hammerFxObjClone = Instantiate(_hammerFxObj) as GameObject;
        yield return new WaitForSeconds(0.1f);
        _itemFrameObj.GetComponent<Animator>().Play("ShakeObj");
        yield return new WaitForSeconds(0.7f);
        _hammerFxObjClone = Instantiate(_hammerFxObj) as GameObject;
        yield return new WaitForSeconds(0.1f);
        _itemFrameObj.GetComponent<Animator>().Play("ShakeObj");
        yield return new WaitForSeconds(0.7f);
        _hammerFxObjClone = Instantiate(_hammerFxObj) as GameObject;
        _itemFrameObj.GetComponent<Animator>().Play("ShakeObj");
        yield return new WaitForSeconds(0.7f);
        _itemFrameObj.GetComponent<Animator>().Play("ShakeObj");
        yield return new WaitForSeconds(0.3f);
        _itemFrameObj.GetComponent<Animator>().Play("ShakeObj");
        yield return new WaitForSeconds(0.3f);
        _itemFrameObj.GetComponent<Animator>().Play("ShakeObj");
        yield return new WaitForSeconds(0.2f);
        _itemFrameObj.GetComponent<Animator>().Play("ShakeObj");
        yield return new WaitForSeconds(0.7f);
        // At 4.8s the protection box is shown over the item. At 5.8s the item shakes and the crack
        // effect plays, but the crack overlay is never switched on and the frame stays active.
        _itemProtectBoxObj.SetActive(true);
        yield return new WaitForSeconds(1f);
        _itemFrameObj.GetComponent<Animator>().Play("ShakeObj");
        GameObject _failItemCrackFxObjClone = Instantiate(_failItemCrackFxObj) as GameObject;
        yield return new WaitForSeconds(1f);
        // At 6.8s the box is removed as the protected and dust effects spawn. The protected UI
        // follows at 7.8s and the OK button at 9.3s.
        _itemProtectBoxObj.SetActive(false);
        GameObject _failItemProtectedFxObjClone = Instantiate(_failItemProtectedFxObj) as GameObject;
        GameObject _failDustFxObjClone = Instantiate(_failDustFxObj) as GameObject;
        yield return new WaitForSeconds(1f);
        _failItemProtectedUi.SetActive(true);       // 강화 실패, 보호권 사용 Ui 활성
        yield return new WaitForSeconds(1.5f);
        _bnOkObj.SetActive(true);
    }
}
