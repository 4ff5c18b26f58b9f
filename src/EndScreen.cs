/*
 * Hides the end text and buttons at start; EnableEnd then sets the text, fades it in over two
 * seconds, unlocks the mouse and fades the buttons in over one more second.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EndScreen : MonoBehaviour
{
    public Text endText;
    public CanvasGroup buttons;

    private void Start()
    {
        buttons.alpha = 0;
        endText.DOFade(0, 0);

        GameManager.gameManager.endScreen = this;
    }

    public void EnableEnd(string text)
    {
        endText.text = text;
        
        Sequence s = DOTween.Sequence();
        
        s.Append(endText.DOFade(1, 2));
        s.AppendCallback(GameManager.gameManager.UnlockMouse);
        s.Append(buttons.DOFade(1,1));
    }
}
