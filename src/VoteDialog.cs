/*
 * Runs a rating prompt with a star panel, a follow-up ask-to-vote panel and a thanks panel, each
 * shown or hidden by fading through UIFader. HandleStarClick stores the rating; 4 or more leads to
 * the ask panel, while lower ratings record a declined answer and show thanks. The answer is saved
 * as +1 or -1 under one PlayerPrefs key, which PlayerHasVoted treats as answered when it is
 * non-zero. A yes answer opens a store page through URIOpener.
 */
using UnityEngine;
using UnityEngine.UI;

public class VoteDialog : MonoBehaviour
{
    public GameObject background;
    public GameObject dialogGraphics;
    public GameObject thanksDialogGraphics;
    public GameObject askToVoteDialog;
    [Header("FadeSettings")]
    public CanvasRenderer[] fadeExceptions;

    /// <summary>
    /// Fades targetRoot, or this object when none is given; fading in uses
    /// UIFader.standartFadeInTime and fading out takes 0.3 seconds, and the root is activated only
    /// when fading in.
    /// </summary>
    public void FadeAlpha(bool inOrOut, GameObject targetRoot = null, CanvasRenderer[] exceptions = null)
    {
        SinglentonMonoBehaviour<UIFader>.instance.Fade(new FadeSettings
        {
            fadeGroupRoot = targetRoot != null ? targetRoot : gameObject,
            startAlpha = !inOrOut ? 1f : 0f,
            endAlpha = !inOrOut ? 0f : 1f,
            fadeTime = !inOrOut ? 0.3f : UIFader.standartFadeInTime,
            fadeExceptions = exceptions == null ? fadeExceptions : exceptions,
            activateRoot = inOrOut
        });
    }

    public bool PlayerHasVoted()
    {
        // A missing key or 0 means no answer; both -1 and +1 count as answered.
        return PlayerPrefs.GetInt("player-gp-vote", 0) != 0;
    }

    /// <summary>
    /// Declining hides the ask panel and shows thanks; the background stays until CloseAllDialogs.
    /// </summary>
    public void VoteGPNo()
    {
        PlayerPrefs.SetInt("player-gp-vote", -1);
        PlayerPrefs.Save();

        FadeAlpha(false, askToVoteDialog);
        ShowThanksDialog();
    }

    public void VoteGPYes()
    {
        PlayerPrefs.SetInt("player-gp-vote", +1);
        PlayerPrefs.Save();

        OpenVotePage();
    }

    /// <summary>
    /// Only panels active in the hierarchy are faded out; the background is faded in every case.
    /// </summary>
    public void CloseAllDialogs()
    {
        if (thanksDialogGraphics.activeInHierarchy)
        {
            FadeAlpha(false, thanksDialogGraphics);
        }
        if (dialogGraphics.activeInHierarchy)
        {
            FadeAlpha(false, dialogGraphics);
        }
        if (askToVoteDialog.activeInHierarchy)
        {
            FadeAlpha(false, askToVoteDialog);
        }

        FadeAlpha(false, background);
    }

    public void ShowThanksDialog()
    {
        FadeAlpha(true, thanksDialogGraphics);
    }

    public void ShowVoteDialog()
    {
        FadeAlpha(true, background);
        FadeAlpha(true, dialogGraphics);
    }

    public void ShowAskToVoteDialog()
    {
        FadeAlpha(false, dialogGraphics);
        FadeAlpha(true, askToVoteDialog);
    }

    /// <summary>
    /// The rating has its own key; 4 goes to the ask panel, while 3 saves -1 as the answer, so
    /// PlayerHasVoted turns true and the thanks panel shows.
    /// </summary>
    public void HandleStarClick(int rating)
    {
        PlayerPrefs.SetInt("player-vote", rating);
        PlayerPrefs.Save();

        if (rating >= 4)
        {
            ShowAskToVoteDialog();
        }
        else
        {
            PlayerPrefs.SetInt("player-gp-vote", -1);
            PlayerPrefs.Save();
            CloseVotePage();
        }
    }

    /// <summary>
    /// Hides whichever prompt panels are up, shows thanks, then opens the store page.
    /// </summary>
    public void OpenVotePage()
    {
        if (dialogGraphics.activeInHierarchy)
        {
            FadeAlpha(false, dialogGraphics);
        }
        FadeAlpha(false, askToVoteDialog);
        FadeAlpha(true, thanksDialogGraphics);

        URIOpener.OpenURI("market://details?id=com.example.app");
    }

    public void CloseVotePage()
    {
        FadeAlpha(false, dialogGraphics);
        FadeAlpha(true, thanksDialogGraphics);
    }

    /// <summary>
    /// Recolours both panels by child index; in the star panel children 3 through 7 and their first
    /// children get the same pair of colours, so that panel needs at least 8 children.
    /// </summary>
    public void Start()
    {
        dialogGraphics.transform.GetChild(0).gameObject.GetComponent<Image>().color = new Color32(134, 13, 116, 255);
        dialogGraphics.transform.GetChild(1).gameObject.GetComponent<Image>().color = new Color32(40, 47, 48, 255);
        dialogGraphics.transform.GetChild(2).gameObject.GetComponent<Text>().color = new Color32(255, 255, 255, 255);

        for (int i = 3; i < 8; i++)
        {
            dialogGraphics.transform.GetChild(i).gameObject.GetComponent<Image>().color = new Color32(134, 13, 116, 255);
            dialogGraphics.transform.GetChild(i).gameObject.transform.GetChild(0).gameObject.GetComponent<Image>().color = new Color32(2, 142, 143, 255);
        }


        thanksDialogGraphics.transform.GetChild(0).gameObject.GetComponent<Image>().color = new Color32(134, 13, 116, 255);
        thanksDialogGraphics.transform.GetChild(1).gameObject.GetComponent<Image>().color = new Color32(40, 47, 48, 255);
        thanksDialogGraphics.transform.GetChild(2).gameObject.GetComponent<Text>().color = new Color32(255, 255, 255, 255);

        thanksDialogGraphics.transform.GetChild(3).gameObject.GetComponent<Image>().color = new Color32(134, 13, 116, 255);
        thanksDialogGraphics.transform.GetChild(3).gameObject.transform.GetChild(0).gameObject.GetComponent<Image>().color = new Color32(40, 47, 48, 255);
    }

}
