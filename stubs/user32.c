/*
 * Stand-in for Windows' user32.dll, built only for the tests on Linux (see README). It holds
 * the user32 calls that tested jobs reach: GetKeyboardLayoutList, through which first launch lists
 * the installed keyboard layouts, and RegisterHotKey/UnregisterHotKey, through which a new hotkey
 * is set. The installed layouts are whatever a test sets with SetInstalledKeyboardLayouts; the
 * registered hotkeys are a table shared by every window of the process, where a test stands in
 * for another app by registering from a window of its own. Nothing else of user32 is here.
 */
#include <stdint.h>
#include <string.h>

#define MAX_LAYOUTS 64
#define MAX_HOTKEYS 64
#define MOD_NOREPEAT 0x4000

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

static struct { intptr_t hwnd; int id; unsigned mods, vk; } hotkeys[MAX_HOTKEYS];
static int hotkey_count;

/* As Windows documents it: fails while any window holds the same combination (MOD_NOREPEAT
 * aside) or when the table is full; otherwise the hotkey is added. */
int RegisterHotKey(intptr_t hWnd, int id, unsigned fsModifiers, unsigned vk)
{
    fsModifiers &= ~MOD_NOREPEAT;
    for (int i = 0; i < hotkey_count; i++)
        if (hotkeys[i].mods == fsModifiers && hotkeys[i].vk == vk) return 0;
    if (hotkey_count == MAX_HOTKEYS) return 0;
    hotkeys[hotkey_count].hwnd = hWnd;
    hotkeys[hotkey_count].id = id;
    hotkeys[hotkey_count].mods = fsModifiers;
    hotkeys[hotkey_count].vk = vk;
    hotkey_count++;
    return 1;
}

/* Removes the hotkeys registered under hWnd and id; fails when there is none. */
int UnregisterHotKey(intptr_t hWnd, int id)
{
    int kept = 0;
    for (int i = 0; i < hotkey_count; i++)
        if (hotkeys[i].hwnd != hWnd || hotkeys[i].id != id) hotkeys[kept++] = hotkeys[i];
    int removed = hotkey_count - kept;
    hotkey_count = kept;
    return removed > 0;
}
