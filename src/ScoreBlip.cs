/*
 * Floating "+score" text. Play sets the text and starts a 1.5 second coroutine that drifts it
 * upward while fading it out, then deactivates the object.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class ScoreBlip : MonoBehaviour
{
    TextMeshPro mTxtScore;
    Color mInitColor;
    Color mCurColor;

    void Awake(){
        mTxtScore = GetComponent<TextMeshPro>();
        mInitColor = new Color(1, 1, 1, 1);
        mCurColor = new Color(1, 1, 1, 1);
    }

    public void Play(int score){
        mTxtScore.text = "+" + score.ToString();
        StartCoroutine(CoPlay());
    }

    IEnumerator CoPlay(){
        float timer = 1.5f;
        mCurColor = mInitColor;

        while(timer > 0){
            timer -= Time.deltaTime;
            // The alpha stays 1 for the first half second, then fades over the last second: with
            // 0.6 seconds left, alpha is 0.6.
            mCurColor.a = Mathf.Clamp(timer/1.0f, 0.0f, 1.0f);
            mTxtScore.color = mCurColor;

            // Rises 20 units per second for the whole life of the text.
            transform.Translate(0, Time.deltaTime * 20, 0);
            
            yield return null;
        }

        yield return null;
        gameObject.SetActive(false);
    }
}
