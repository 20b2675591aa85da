/* Stand-in for user32.dll's system-menu calls that FormMain (src/ElroNex/FormMain.cs) makes;
   there is no Windows system menu here, so the menu is a fake handle that takes every change. */
static int menu;

void *GetSystemMenu(void *hWnd, int bRevert)
{
    (void)bRevert;
    return hWnd ? &menu : 0;
}

int RemoveMenu(void *hMenu, int uPosition, int uFlags)
{
    (void)uPosition;
    (void)uFlags;
    return hMenu == &menu;
}

int AppendMenu(void *hMenu, int uFlags, int uIDNewItem, const char *lpNewItem)
{
    (void)uFlags;
    (void)uIDNewItem;
    (void)lpNewItem;
    return hMenu == &menu;
}
