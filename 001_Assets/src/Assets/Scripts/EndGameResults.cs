/*
 * Shows the round's statistics on the end screen and animates them in. Start fills the labels and
 * picks a score name from strokes against par. SlideIn, started by EndGameController, turns on
 * each row's animator in a staggered order. It then shows the rewarded-ad button when gold was
 * earned and an ad is available, and hands control back through EndGameController.SlideInFinish. A
 * finished ad doubles the controller's gold and refreshes the label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class EndGameResults : MonoBehaviour
{
	[Header("Controllers")]
	public EndGameController endGameController;

	[Header("Text References")]
	public TextMeshProUGUI timeText;
	public TextMeshProUGUI ninjasKilledText;
	public TextMeshProUGUI strokesText;
	public TextMeshProUGUI parText;
    [SerializeField] private TextMeshProUGUI goldEearnedText;

	[Header("Animator References")]
	public Animator ninjasAnim;
	public Animator timeAnim;
	public Animator strokesAnim;
	public Animator parAnim;
    [SerializeField] private Animator goldEarnedAnim;

    [SerializeField] private GameObject adRewardButton;

    [SerializeField][Header("Transform References")] private Transform _enemySpawn;
    [SerializeField] private Transform[] _starSpawn;

    public Transform EnemySpawn { get { return _enemySpawn; } }
    public Transform[] StarSpawn { get { return _starSpawn; } }

    int coursePar;

    static readonly int InHash = Animator.StringToHash("In");

    void Start()
    {
        adRewardButton.SetActive(false);

        // Minutes leaves out whole hours, so 3725 seconds shows as 02:05.
        timeText.text = "Time: " + endGameController.GameTime.Minutes.ToString("00") + ":" + endGameController.GameTime.Seconds.ToString("00");
        ninjasKilledText.text = "Enemies Killed: " + endGameController.EnemiesKilled;
        strokesText.text = "Strokes: " + endGameController.Strokes;
        goldEearnedText.text = "Gold Earned: " + endGameController.GoldEarned;
        CheckPar();
    }

    public void AdRewardButtonClicked()
    {
        // Hidden before the ad starts so it cannot be pressed again; the delegate doubles the
        // gold, refreshes the label and reports the doubling.
        adRewardButton.SetActive(false);
        IronSourceHelper.PlayAdRewardVideo(delegate {
            endGameController.GoldEarned *= 2;
            OnDoubleGold();
            CloudScriptFunctions.UseDoubleGold();
        });
    }

    public void OnDoubleGold()
    {
        goldEearnedText.text = "Gold Earned: " + endGameController.GoldEarned;
    }

    void CheckPar(){
        // Zero strokes wins over every par comparison. Names run from three under par to three
        // over, and more than three over shows Other. Four or more under par, such as 1 stroke on
        // par 5, matches no branch and leaves the label's existing text.
        if (endGameController.Strokes == 0) {
            parText.text = "Hole In One!";
        }
        else if (endGameController.Strokes == endGameController.Par) {
            parText.text =  "Par";
        } else if (endGameController.Strokes == (endGameController.Par - 1)) {
            parText.text =  "Birdie";
        } else if (endGameController.Strokes == (endGameController.Par - 2)) {
            parText.text =  "Eagle";
        } else if (endGameController.Strokes == (endGameController.Par - 3)) {
            parText.text =  "Albatross";
        } else if (endGameController.Strokes == (endGameController.Par + 1)) {
            parText.text =  "Bogey";
        } else if (endGameController.Strokes == (endGameController.Par + 2)) {
            parText.text =  "Double Bogey";
        } else if (endGameController.Strokes == (endGameController.Par + 3)) {
            parText.text =  "Triple Bogey";
        } else if (endGameController.Strokes > (endGameController.Par + 3)) {
            parText.text =  "Other";
        } 
    }

    public IEnumerator SlideIn() {
        const float BASE_TIME = 0.16f;

        // Waits are 0.16, 0.32, 0.48, 0.64, 0.16 and 0.75 s, so the rows start at about 0.16,
        // 0.48, 0.96, 1.60 and 1.76 s, and the callback comes at about 2.51 s.
        yield return new WaitForSeconds(BASE_TIME);
		ninjasAnim.SetBool(InHash, true);

		yield return new WaitForSeconds(BASE_TIME * 2);
		timeAnim.SetBool(InHash, true);

		yield return new WaitForSeconds(BASE_TIME * 3);
		strokesAnim.SetBool(InHash, true);

		yield return new WaitForSeconds(BASE_TIME * 4);
		parAnim.SetBool(InHash, true);

        yield return new WaitForSeconds(BASE_TIME);
        goldEarnedAnim.SetBool(InHash, true);

        yield return new WaitForSeconds(0.75f);
        adRewardButton.SetActive(endGameController.GoldEarned > 0 && IronSourceHelper.IsRewardedVideoAvailable);

        SlideInFinish();
    }

    void SlideInFinish() {
        endGameController.SlideInFinish();
    }
}
