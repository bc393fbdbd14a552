/*
 * Controls one grass tile. Revealing hides the grass sprite and shows the obstacle cube, and
 * unless the reveal is permanent, Update counts RegenDelay down and then unreveals. Unrevealing
 * hides the cube and regrows the grass from near-zero scale to DefaultScale over the given time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpriteRevealer : MonoBehaviour {
    
    public Transform ObstacleCube;
    public SpriteRenderer GrassRenderer;
    public bool IsRevealed;
    public float RegenDelay;
    public float DefaultScale;


    float CurrentDelay;
    int RowNumber;
    int ColumnNumber;
    bool IsPermanent;
    bool IsTurnedOff;

    void Update() {
        if (IsRevealed && !IsPermanent) {
            // Only temporary reveals regenerate. The default zero time makes the grass reappear at
            // full size immediately.
            CurrentDelay -= Time.deltaTime;
            if (CurrentDelay <= 0) {
                UnRevealThis();
            }
        }
    }

    public void RevealThis(bool isPermanent = false) {
        IsPermanent = isPermanent;
        GrassRenderer.enabled = false;

        ObstacleCube.gameObject.SetActive(true);
        IsTurnedOff = true;
        IsRevealed = true;
        CurrentDelay = RegenDelay;
    }

    public void UnRevealThis(float inTime = 0) {
        IsPermanent = false;
        StartCoroutine(EnableRenderer(inTime));
        IsRevealed = false;
        IsTurnedOff = false;
        ObstacleCube.gameObject.SetActive(false);
    }

    public void Init(int row, int column, Sprite texture, float targetScale) {
        RowNumber = row;
        ColumnNumber = column;
        GrassRenderer.sprite = texture;
        DefaultScale = targetScale;
        
    }

    IEnumerator EnableRenderer(float timeToStart) {
        Vector3 newScale = new Vector3(0.01f, 0.01f, 1);
        GrassRenderer.enabled = true;
        transform.localScale = newScale;
        // With DefaultScale 1.01 over 0.5 s this grows by 2 per second. A time of zero skips the
        // loop, and the final line sets full size directly.
        float scalePerSecond = (DefaultScale - 0.01f) / timeToStart;
        while (timeToStart > 0) {
            timeToStart -= Time.deltaTime;
            newScale.x += scalePerSecond * Time.deltaTime;
            newScale.y += scalePerSecond * Time.deltaTime;
            transform.localScale = newScale;
            yield return null;
        }
        transform.localScale = new Vector3(DefaultScale, DefaultScale, 1);
    }
}
