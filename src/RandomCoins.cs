/*
 * Runs a slot-machine style coin reward. GetCoinsValue starts a coroutine that dims every digit
 * slot, then spins the slots left to right, fixing one digit per slot and adding it at a place
 * value that starts at hundreds. The doubled total is shown and added to GameData.instance.money,
 * and the in-game money text is refreshed. After a pause the panel is faded out through
 * CanvasManager. Start recolours the panel's children by index.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RandomCoins : MonoBehaviour
{
    public Text[] randomSlots;
    public Text totalRewardText;

    public Color setColor = Color.white;
    public Color notSetColor;

    public AudioSource audioSource;
    public AudioClip coinRollSound;
    public AudioClip coinWinSound;

    public void GetCoinsValue()
    {
        StartCoroutine(randomizeCoins());
    }

    IEnumerator randomizeCoins()
    {
        int totalReward = 0;
        // Place value of the current slot: it falls 100, 10, 1, then 0, so any fourth or later
        // slot adds nothing. Digits 4, 0, 7 give 400 + 0 + 7 = 407.
        int normalize = 100;

        totalRewardText.text = string.Empty;

        for (int i = 0; i < randomSlots.Length; i++)
        {
            randomSlots[i].color = notSetColor;
        }

        yield return new WaitForSeconds(.5f);

        for (int slotIndex = 0; slotIndex < randomSlots.Length; slotIndex++)
        {
            for (int rollIndex = 0; rollIndex < 80; rollIndex++)
            {
                // Starts at slotIndex so digits already fixed stay put while the remaining ones
                // keep spinning.
                for (int j = slotIndex; j < randomSlots.Length; j++)
                {
                    randomSlots[j].text = Random.Range(0, 10).ToString();
                }

                // Plays the roll sound on rollIndex 0, 3, ..., 78, which is 27 times per slot.
                if (rollIndex % 3 == 0)
                {
                    audioSource.PlayOneShot(coinRollSound);
                }

                // 80 waits of 0.016 s make each slot spin for at least about 1.28 s.
                yield return new WaitForSeconds(.016f);
            }

            // The first digit is 1 to 9, so three slots give 100 to 999 before doubling.
            int val = Random.Range(slotIndex == 0 ? 1 : 0, 10);
            totalReward += val * normalize;
            normalize /= 10;

            randomSlots[slotIndex].text = val.ToString();
            randomSlots[slotIndex].color = setColor;
            audioSource.PlayOneShot(coinWinSound);
        }

        // For example, 407 becomes 814, shown as "+814$".
        int winValue = totalReward * 2;
        totalRewardText.text = "+" + winValue + "$";
        GameData.instance.money += winValue;
        CanvasManager.instance.inGameCanvasController.UpdateMoneyText();

        yield return new WaitForSeconds(1.75f);
        CanvasManager.instance.inGameCanvasController.FadeCoinsRandomAlpha(false);
    }

    private void Start()
    {
        // Requires at least eight children whose components match these Image and Text lookups;
        // children 4 to 6 each need an Image child and a Text child.
        transform.GetChild(0).gameObject.GetComponent<Image>().color = new Color32(0, 0, 0, 165);
        transform.GetChild(1).gameObject.GetComponent<Image>().color = new Color32(134, 13, 116, 255);
        transform.GetChild(2).gameObject.GetComponent<Image>().color = new Color32(40, 47, 48, 255);
        transform.GetChild(3).gameObject.GetComponent<Text>().color = Color.white;
        transform.GetChild(4).gameObject.GetComponent<Image>().color = new Color32(134, 13, 116, 255);
        transform.GetChild(4).gameObject.transform.GetChild(0).gameObject.GetComponent<Image>().color = new Color32(40, 47, 48, 255);
        transform.GetChild(4).gameObject.transform.GetChild(1).gameObject.GetComponent<Text>().color = Color.white;
        transform.GetChild(5).gameObject.GetComponent<Image>().color = new Color32(134, 13, 116, 255);
        transform.GetChild(5).gameObject.transform.GetChild(0).gameObject.GetComponent<Image>().color = new Color32(40, 47, 48, 255);
        transform.GetChild(5).gameObject.transform.GetChild(1).gameObject.GetComponent<Text>().color = Color.white;
        transform.GetChild(6).gameObject.GetComponent<Image>().color = new Color32(134, 13, 116, 255);
        transform.GetChild(6).gameObject.transform.GetChild(0).gameObject.GetComponent<Image>().color = new Color32(40, 47, 48, 255);
        transform.GetChild(6).gameObject.transform.GetChild(1).gameObject.GetComponent<Text>().color = Color.white;
        transform.GetChild(7).gameObject.GetComponent<Text>().color = Color.white;
    }
}
