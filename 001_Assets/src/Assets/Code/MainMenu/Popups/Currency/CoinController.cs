/*
 * Plays coin animations by setting numbered Animator triggers: Player1 to Player3 for the player's
 * coins and Op1 to Op3 for the opponent's.
 */
using UnityEngine;

public class CoinController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void PlayerCoin(int number)
    {
        // Only 1, 2 and 3 map to triggers; any other number does nothing.
        switch (number)
        {
            default:
                break;
            case 1:
                GetComponent<Animator>().SetTrigger("Player1");
                break;
            case 2:
                GetComponent<Animator>().SetTrigger("Player2");
                break;
            case 3:
                GetComponent<Animator>().SetTrigger("Player3");
                break;
        }
    }

    public void OpCoin(int number)
    {
        // Same mapping as PlayerCoin, but with the opponent's trigger names.
        switch (number)
        {
            default:
                break;
            case 1:
                GetComponent<Animator>().SetTrigger("Op1");
                break;
            case 2:
                GetComponent<Animator>().SetTrigger("Op2");
                break;
            case 3:
                GetComponent<Animator>().SetTrigger("Op3");
                break;
        }
    }
}
