/*
 * Shows one text label for either a hole's scoring result or a shot's quality. SetGameResults and
 * SetShotResults each switch on their enum and write a fixed word to the TextMeshPro label. Only
 * PLUS shows a number, taken from the bogey argument. DestroyResults removes the whole object, so
 * each label is used once.
 */
using UnityEngine;
using TMPro;

public class ShotResultsController : MonoBehaviour
{
    public enum ShotResults { PERFECT, GOOD, HOOK, SLICE };
    /// <summary>
    /// PLUS is the only result that carries a number, supplied through the bogey parameter of
    /// SetGameResults.
    /// </summary>
    public enum GameResults { PAR, BIRDIE, EAGLE, ALBATROSS, HOLEINONE, BOGEY, DOUBLEBOGEY, TRIPLEBOGEY, PLUS};

    public TextMeshProUGUI textMesh;
    /// <summary>
    /// bogey defaults to 0 and is read only for PLUS; for every other result it is ignored.
    /// </summary>
    public void SetGameResults(GameResults results, int bogey = 0)
    {
        switch (results)
        {
            // A value with no case leaves the label's previous text in place.
            default:
                break;
            case GameResults.ALBATROSS:
                SetAlbatross();
                break;
            case GameResults.BIRDIE:
                SetBirdie();
                break;
            case GameResults.BOGEY:
                SetBogey();
                break;
            case GameResults.DOUBLEBOGEY:
                SetDoubleBogey();
                break;
            case GameResults.EAGLE:
                SetEagle();
                break;
            case GameResults.HOLEINONE:
                SetHoleInOne();
                break;
            case GameResults.PAR:
                SetPar();
                break;
            case GameResults.PLUS:
                SetPlus(bogey);
                break;
            case GameResults.TRIPLEBOGEY:
                SetTripleBogey();
                break;
        }
    }

    void SetAlbatross()
    {
        textMesh.text = "Albatross";
    }
    void SetBirdie()
    {
        textMesh.text = "Birdie";
    }
    void SetBogey()
    {
        textMesh.text = "Bogey";
    }
    void SetDoubleBogey()
    {
        textMesh.text = "Double Bogey";
    }
    void SetEagle()
    {
        textMesh.text = "Eagle";
    }
    void SetHoleInOne()
    {
        textMesh.text = "Hole In One!";
    }
    void SetPar()
    {
        textMesh.text = "Par";
    }
    void SetPlus(int number)
    {
        // Writes a plus sign, a space and the number, so 4 shows as "+ 4".
        textMesh.text = "+ " + number;
    }
    void SetTripleBogey()
    {
        textMesh.text = "Triple Bogey";
    }
    /// <summary>
    /// Destroys the whole GameObject, not only this component.
    /// </summary>
    public void DestroyResults()
    {
        Destroy(gameObject);
    }

    public void SetShotResults(ShotResults results)
    {
        switch (results)
        {
            // Unmatched values keep whatever text was already shown.
            default:
                break;
            case ShotResults.GOOD:
                SetGood();
                break;
            case ShotResults.HOOK:
                SetHook();
                break;
            case ShotResults.PERFECT:
                SetPerfect();
                break;
            case ShotResults.SLICE:
                SetSlice();
                break;
        }
    }

    void SetGood()
    {
        textMesh.text = "Good";
    }
    void SetHook()
    {
        textMesh.text = "Hook";
    }
    void SetPerfect()
    {
        textMesh.text = "Perfect!";
    }
    void SetSlice()
    {
        textMesh.text = "Slice";
    }
}
