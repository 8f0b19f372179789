using UnityEngine;
using UnityEngine.UI;

// One news item in the news popup's list; tapping it shows the item in full.
public class NewsEntryController : MonoBehaviour
{
    [Header("References")]
    public Text title;
    public Text date;

    private string body;

    public void SetEntry(string title, string date, string body)
    {
        this.title.text = title;
        this.date.text = date;
        this.body = body;
    }

    public void ShowEntry()
    {
        FindObjectOfType<NewsPopupController>().DisplayNews(title.text, date.text, body);
    }
}
