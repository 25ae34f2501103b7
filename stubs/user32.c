/*
 * Stand-in for Windows' user32.dll, built only for the tests on Linux (see README). It holds
 * GetKeyboardLayoutList, the one user32 call that a tested job reaches: first launch lists the
 * installed keyboard layouts through it. The installed layouts are whatever a test sets with
 * SetInstalledKeyboardLayouts; nothing else of user32 is here.
 */
#include <stdint.h>
#include <string.h>

#define MAX_LAYOUTS 64

static intptr_t installed[MAX_LAYOUTS];
static int installed_count;

/* Test hook: replaces the installed layout handles (HKLs) with the first count of list. */
void SetInstalledKeyboardLayouts(const intptr_t *list, int count)
{
    if (count < 0) count = 0;
    if (count > MAX_LAYOUTS) count = MAX_LAYOUTS;
    if (count > 0) memcpy(installed, list, (size_t)count * sizeof *installed);
    installed_count = count;
}

/* As Windows documents it: nBuff 0 returns how many layouts are installed; otherwise at most
 * nBuff handles are copied into lpList and the number copied is returned. */
int GetKeyboardLayoutList(int nBuff, intptr_t *lpList)
{
    if (nBuff <= 0) return nBuff == 0 ? installed_count : 0;
    int copied = nBuff < installed_count ? nBuff : installed_count;
    memcpy(lpList, installed, (size_t)copied * sizeof *lpList);
    return copied;
}
