/*
 * Ends the demo once the background progress passes PercentToStop. Time scale eases to zero, the
 * screen fades, audio volume drops, player input stops and a final object fades in. Every tween
 * uses unscaled updates and every wait uses unscaled seconds, because scaled time is being driven
 * to zero.
 */
using System.Collections;
using System.Collections.Generic;
using SolteTo; using UnityEngine;
using DG.Tweening;

public class DemoEnd : MonoBehaviour
{
    public float PercentToStop = 95;
    
    private bool _endgameEnabled;

    private void Update()
    {
        // _endgameEnabled makes the endgame start only once.
        if (_endgameEnabled)return;

        if (GameManager.Background.PercentsPassed > PercentToStop)
        {
            _endgameEnabled = true;
            StartCoroutine(Endgame());
        }
    }

    private IEnumerator Endgame()
    {
        yield return null;
        // Slows time to 0 over 5 real seconds. SetUpdate(true) runs the tween on unscaled time;
        // otherwise it would stall as it slows the clock.
        DOTween.To(() => Time.timeScale, t => Time.timeScale = t, 0, 5).SetUpdate(true);


        yield return new WaitForUnscaledSeconds(1);

        DOTween.To(()=> GameManager.Interface.Fader.Value, v=> GameManager.Interface.Fader.Value = v, 1, 4)
            .SetUpdate(true);

        DOTween.To(() => AudioListener.volume, v => AudioListener.volume = v, 0.1f, 3)
            .SetUpdate(true);



        yield return new WaitForUnscaledSeconds(1);

        GameManager.Player.InputDisabled = true;

        GameObject finalGO = Instantiate(GameManager.Interface.References.FinalGO);


        // The final object's CanvasGroup fades to full opacity over 8 unscaled seconds.
        var canvas = finalGO.GetComponent<CanvasGroup>();
        canvas.DOFade(1, 8).SetUpdate(true);
    }

}
