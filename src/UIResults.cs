/*
 * Fills the score table for all players. Awake finds each player's Text and Image objects by child
 * name in tableContainer and iconsContainer and stores them in playersResults. RefreshData then
 * writes each player's colours and scores from their ScoresData, and picks between the continue
 * and close buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIResults : MonoBehaviour
{
    public GameObject continueButton;
    public GameObject closeButton;

    public GameObject subtotalPreviousGames;

    public List<PlayerResultObjects> playersResults;

    public GameObject tableContainer;
    public GameObject iconsContainer;

    public GameObject playerImage;
    public GameObject robotImage;

    void Awake()
    {
        // Names start at 1, so the first list entry takes "barra_J1" and "J1"; the list must
        // follow player order.
        int i = 1;
        foreach (PlayerResultObjects pro in playersResults)
        {
            FindObjectReferences(pro, i);
            i++;
        }
    }

    public void FindObjectReferences(PlayerResultObjects pro, int playerIndex)
    {
        pro.points = new List<PointsObjects>();
        // Nine rows, Detalle1 to Detalle9, fill points[0] to points[8]; Find returning null throws
        // if a row is missing.
        for (int i = 1; i < 10; i++)
        {
            PointsObjects po = new PointsObjects();

            Transform t = tableContainer.transform.Find("Detalle" + i);
            Transform t2 = t.Find("barra_J" + playerIndex);
            po.score = t2.GetComponentInChildren<Text>();
            po.scoreBack = t2.GetComponent<Image>();

            pro.points.Add(po);
        }

        Transform tResult = tableContainer.transform.Find("Resultado");
        Transform tJ = tResult.Find("barra_J" + playerIndex);
        pro.totalScore = tJ.GetComponentInChildren<Text>();
        pro.scoreImage = tJ.GetComponent<Image>();

        Transform tIcons = iconsContainer.transform.Find("J" + playerIndex);
        pro.iconBack = tIcons.GetComponent<Image>();
        pro.icon = tIcons.GetChild(0).GetComponent<Image>();
    }

    public void RefreshData(CurrentGame g)
    {
        // Continue shows only for a long game whose hand has ended without ending the match; a
        // fast game always gets the close button.
        bool showContinue = !g.fastGame && g.gameEnded;
        showContinue &= !g.DoesWholeGameEndInCurrentGame();
        continueButton.SetActive(showContinue);
        closeButton.SetActive(!showContinue);
        subtotalPreviousGames.SetActive(!g.fastGame);

        // Only the second player is checked for the human or robot picture.
        playerImage.SetActive(!g.players[1].isIA);
        robotImage.SetActive(g.players[1].isIA);

        // playersResults must have at least as many entries as g.players, and Main.playersColors
        // as well.
        for (int i = 0; i < g.players.Count; i++)
        {
            Player p = g.players[i];

            Color c1 = Main.Get().playersColors[i].color01;
            Color c2 = Main.Get().playersColors[i].color02;

            PlayerResultObjects pro = playersResults[i];
            ScoresData sD = p.scoresData;

            pro.icon.color = c1;
            pro.iconBack.color = c2;
            pro.scoreImage.color = c1;

            pro.totalScore.text = "" + sD.GetScoreAll();

            for (int j = 0; j < pro.points.Count; j++)
            {
                PointsObjects po = pro.points[j];

                po.score.text = "" + sD.GetParticularScore(j);
                po.scoreBack.color = c2;

                // The ninth row is a subtotal: the cumulative score overwrites the particular
                // score just written for j = 8.
                if (j == 8) // subtotal
                {
                    po.score.text = "" + sD.GetCumulativeScore();
                    po.scoreBack.color = c2;
                }
            }
        }
    }

    public void OnEnable()
    {
        SoundManager.Get().PlaySound(SoundManager.SoundType.ScoreScreenTotalAppear);
    }

    /// <summary>
    /// Serializable, so the Unity inspector can show these lists.
    /// </summary>
    [System.Serializable]
    public class PointsObjects
    {
        public Text score;
        public Image scoreBack;
    }

    [System.Serializable]
    public class PlayerResultObjects
    {
        public List<PointsObjects> points;
        public Image icon;
        public Image iconBack;
        public Image scoreImage;

        public Text totalScore;
    }
}
