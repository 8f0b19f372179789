/*
 * Plays one of six inspector-assigned timelines, one per hole outcome from bogey to hole in one,
 * each through its own public method so UI events or other scripts can start the matching result
 * sequence.
 */
using UnityEngine;
using UnityEngine.Playables;

public class HoleResultsController : MonoBehaviour
{
    [SerializeField]
    private PlayableDirector par = null;
    [SerializeField]
    private PlayableDirector birdie = null;
    [SerializeField]
    private PlayableDirector eagle = null;
    [SerializeField]
    private PlayableDirector albatross = null;
    [SerializeField]
    private PlayableDirector holeInOne = null;
    [SerializeField]
    private PlayableDirector bogey = null;

    /// <summary>
    /// Each method touches only its own director, so a result already playing is not stopped when
    /// another starts.
    /// </summary>
    public void PlayEagle()
    {
        eagle.Play();
    }

    public void PlayBirdie()
    {
        birdie.Play();
    }

    public void PlayPar()
    {
        par.Play();
    }

    public void PlayBogey()
    {
        bogey.Play();
    }

    public void PlayAlbatross()
    {
        albatross.Play();
    }

    public void PlayHoleInOne()
    {
        holeInOne.Play();
    }
}
