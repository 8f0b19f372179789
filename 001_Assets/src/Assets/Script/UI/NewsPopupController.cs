/*
 * On Start, asks PlayFabManager for title news and passes SetNewsItems as the callback.
 * SetNewsItems reverses the received list through a stack. It shows the top entry, the last item
 * received, in the main title, date and body fields. It then adds one scroll-list entry per item,
 * in reversed order. An empty list leaves the popup unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayFab.ClientModels;

public class NewsPopupController : MonoBehaviour
{
    private PlayFabManager playFabManager;

    [Header("References")]
    public Transform contentContainer;

    [Header("Prefabs")]
    public GameObject newsContentPrefab;

    [Header("News Display")]
    public Text title;

    public Text date;
    public Text content;

    // Use this for initialization
    private void Start()
    {
        FindObjectOfType<PlayFabManager>().GetTitleNews(SetNewsItems);
    }

    public void SetNewsItems(List<TitleNewsItem> newsEntires)
    {
        // Pushing every item reverses the order: a list A, B, C pops as C, B, A.
        Stack<TitleNewsItem> newsContentStack = new Stack<TitleNewsItem>();

        foreach (TitleNewsItem item in newsEntires)
        {
            newsContentStack.Push(item);
        }

        if (newsContentStack.Count == 0)
        {
            return;
        }
        else
        {
            //--------------First Item----------
            TitleNewsItem item = newsContentStack.Peek();
            // The date reads as day, full month name, comma, year. The month name comes from the
            // current culture through the "MMMM" format.
            string date = string.Format("{0} {1}, {2}", item.Timestamp.Day, item.Timestamp.ToString("MMMM"), item.Timestamp.Year);
            // Peek leaves the item on the stack, so the entry shown here also becomes the first
            // row of the scroll list.
            DisplayNews(item.Title, date, item.Body);
            //-----------Then Add the rest to scroll list------------
            while (newsContentStack.Count > 0)
            {
                // Each row is a new prefab instance under contentContainer, and the prefab must
                // carry a NewsEntryController.
                NewsEntryController newsContentObj = Instantiate(newsContentPrefab, contentContainer).GetComponent<NewsEntryController>();
                item = newsContentStack.Pop();
                date = string.Format("{0} {1}, {2}", item.Timestamp.Day, item.Timestamp.ToString("MMMM"), item.Timestamp.Year);

                newsContentObj.SetEntry(item.Title, date, item.Body);
            }
        }
    }

    public void DisplayNews(string title, string date, string body)
    {
        this.title.text = title;
        this.date.text = date;
        content.text = body;
    }
}
