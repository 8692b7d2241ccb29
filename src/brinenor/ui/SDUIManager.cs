/*
 * Opens and closes pages and keeps a back chain of them. Pages are cached one per type name, in a
 * global or local dictionary according to their life, and created on first request. Show closes
 * the current page according to the new page's type and links the new page in, Last walks the
 * chain back, and ClearOnLoading drops local pages before a scene load.
 */
using System.Collections.Generic;
using jalriNor.Unity;

namespace brinenor.ui {
    public class SDUIManager : GlobalSingleton<SDUIManager>
    {
        private Dictionary<string, AbsPage> cacheGlobalPages = new Dictionary<string, AbsPage>();
        private Dictionary<string, AbsPage> cacheLocalPages = new Dictionary<string, AbsPage>();
        private AbsPage currentPage;

        public T Show<T>(params object[] obj) where T : AbsPage, new()
        {
            TTUIRoot.Instance.SetActive(true);
            AbsPage page = GetOrNewPage<T>();
            // A full-screen page closes whatever is current, a dialogue closes only a current
            // dialogue, and an anchor closes nothing.
            switch (page.pageType)
            {
                case PageType.FullScreen:

                    if (currentPage != null)
                        currentPage.Close();

                    break;
                case PageType.Dialogue:

                    if (currentPage != null && currentPage.pageType == PageType.Dialogue)
                        currentPage.Close();

                    break;
                case PageType.Anchor:
                    break;
            }

            // Anchor pages stay out of the back chain and never become currentPage. The current page
            // shown again keeps its place in the chain.
            if (page.pageType != PageType.Anchor && page != currentPage)
            {
                page.LastPage = currentPage;
                currentPage = page;
            }
            if (page.hasTopbar) {
                // PageTopBar is an anchor page, so this nested Show leaves currentPage alone.
                Show<PageTopBar>();
            }
            page.Show();

            if (obj != null && obj.Length > 0)
            { 
                // parm is set after page.Show, so Show still sees the previous value.
                page.parm = obj[0]; 
            }
            return page as T;
        }

        public T GetOrNewPage<T>() where T : AbsPage, new()
        {
            AbsPage page;
            var type = typeof (T);
            var typeName = type.ToString();
            cacheGlobalPages.TryGetValue(typeName, out page);
            if (page == null)
                cacheLocalPages.TryGetValue(typeName, out page);
            // new T() runs the page constructor, which instantiates its prefab and calls Initiate.
            if (page == null)
                page = new T();
            if (page.life == UILife.Global)
                cacheGlobalPages[typeName] = page;
            else
                cacheLocalPages[typeName] = page;
            return page as T;
        }

        private void Close<T>() where T : AbsPage, new()
        {
            // GetOrNewPage never returns null, so closing an uncached type creates it first.
            var page = GetOrNewPage<T>();
            if (page != null)
            {
                page.Close();
            }
        }

        public void Last()
        {
            if (currentPage != null && currentPage.LastPage != null)
            {
                currentPage.Close();
                // The top bar is closed only when leaving a page that had one for a page that has
                // none.
                if (currentPage.hasTopbar && currentPage.LastPage.hasTopbar == false) Close<PageTopBar>();
                currentPage = currentPage.LastPage;
                if (currentPage != null) { currentPage.Show(); }
            }
        }

        public void ClearOnLoading()
        {
            cacheLocalPages.Clear();
            // A global current page stays current, but it is closed below like every other global
            // page.
            if (currentPage != null && currentPage.life == UILife.Local)
                currentPage = null;

            foreach (var page in cacheGlobalPages)
            {
                page.Value.Close();
            }
        }

        public void CloseAll()
        {
            // currentPage is left unchanged.
            TTUIRoot.Instance.SetActive(false);

            foreach (var page in cacheLocalPages)
            {
                page.Value.Close();
            }

            foreach (var page in cacheGlobalPages)
            {
                page.Value.Close();
            }
        }
    }
}
