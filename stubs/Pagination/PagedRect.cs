// Stand-in for the store's pager: the viewport's children are the pages, one shown at a time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UI.Pagination
{
    public class Page : MonoBehaviour
    {
        public int PageNumber;
    }

    [Serializable]
    public class PageChangedEventType : UnityEvent<Page, Page> { }

    public class PagedRect : MonoBehaviour
    {
        public GameObject Viewport;
        public PageChangedEventType PageChangedEvent = new PageChangedEventType();

        public Page CurrentPage { get; private set; }

        List<Page> mPages = new List<Page>();

        // Numbers the pages 1..n in child order.
        public void UpdatePages()
        {
            mPages.Clear();
            for (int i = 0; i < Viewport.transform.childCount; i++)
            {
                GameObject child = Viewport.transform.GetChild(i).gameObject;
                if (child == null)
                    continue;
                Page page = child.GetComponent<Page>();
                mPages.Add(page);
                page.PageNumber = mPages.Count;
            }
        }

        public void SetCurrentPage(int n)
        {
            UpdatePages();
            if (n < 1 || n > mPages.Count || mPages[n - 1] == CurrentPage)
                return;
            Page from = CurrentPage;
            CurrentPage = mPages[n - 1];
            PageChangedEvent.Invoke(CurrentPage, from);
        }

        public void UpdateDisplay()
        {
            foreach (Page page in mPages)
                page.gameObject.SetActive(page == CurrentPage);
        }

        public void NextPage()
        {
            SetCurrentPage(CurrentPage.PageNumber + 1);
            UpdateDisplay();
        }

        public void PreviousPage()
        {
            SetCurrentPage(CurrentPage.PageNumber - 1);
            UpdateDisplay();
        }
    }
}
