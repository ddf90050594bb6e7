/*
 * Keeps the program's shortcut table as one static array shared by all callers, sized by
 * AppGlobal.Run.NumShortcuts and created with every slot null. SetToDefaults fills indices 0 to 5
 * with built-in hotkey shortcuts, each bound to one action command. The ShortcutList property
 * hands out or swaps the array itself, and Enabled walks it to switch shortcuts on or off. The
 * table must be filled, by SetToDefaults or by assigning a list, before Enabled runs, since
 * Enabled dereferences each slot.
 */
using System;

namespace App
{
    public class Shortcuts
    {
        /// <summary>
        /// Allocated once when the class is first used. Assigning ShortcutList replaces this
        /// reference, and the original array is dropped.
        /// </summary>
        private static Shortcut[] m_shortcutList = new Shortcut[AppGlobal.Run.NumShortcuts];

        /// <summary>
        /// Sets Enabled on every shortcut to the same value, except that a shortcut the user has
        /// turned off (Active false) stays disabled. It needs all six slots filled, so call
        /// SetToDefaults or assign a full list first, or this throws on the first null slot.
        /// </summary>
        public static void Enabled(bool state)
        {
            // The bound is NumShortcuts, not the array length. A replacement list shorter than six
            // throws IndexOutOfRangeException, and entries past the sixth are never touched.
            for (int i = 0; i < AppGlobal.Run.NumShortcuts; i++)
                ShortcutList[i].Enabled = state && ShortcutList[i].Active;
        }

        /// <summary>
        /// Writes into whatever array ShortcutList currently holds, so after a replacement it
        /// overwrites that array's first six entries and leaves any later ones alone. An array
        /// shorter than six throws IndexOutOfRangeException partway through, with the earlier slots
        /// already replaced. Each call builds new Shortcut objects, so references taken to the old
        /// entries keep the old values.
        /// </summary>
        public static void SetToDefaults()
        {
            // Const 0
            {
                Shortcut newSC = new Shortcut();
                newSC.Caption = "Settings";
                newSC.Type = "hotkey";
                newSC.HotKey = "Alt + Up";
                // The numbers follow the key names in HotKey in the same order, for example Alt is
                // 18 and Up is 38, so the two strings must be edited together.
                newSC.HotKeyVk = "18 + 38";
                // Every default is a hotkey only. The click and hot-zone fields get "None" or
                // fixed numbers so no field is left null; they matter only if the type is changed.
                newSC.HotClickType = "None";
                newSC.HotClickKeyDown = "None";
                newSC.HotClickDelay = 1000;
                newSC.HotZonePos = "None";
                newSC.HotZoneDelay = 100;
                newSC.HotZoneSize = 4;

                // Every default has exactly one Action, named by a lowercase command string.
                Action[] newActions = new Action[1];
                {
                    Action newA = new Action();
                    newA.ActionCmd = "settings";
                    newActions[0] = newA;
                }

                newSC.Actions = newActions;

                // The slot index matches the Const number of the block.
                m_shortcutList[0] = newSC;
            }

            // Const 1
            {
                Shortcut newSC = new Shortcut();
                newSC.Caption = "Hide/Show";
                newSC.Type = "hotkey";
                newSC.HotKey = "Alt + Down";
                newSC.HotKeyVk = "18 + 40";
                newSC.HotClickType = "None";
                newSC.HotClickKeyDown = "None";
                newSC.HotClickDelay = 1000;
                newSC.HotZonePos = "None";
                newSC.HotZoneDelay = 100;
                newSC.HotZoneSize = 4;

                Action[] newActions = new Action[1];
                {
                    Action newA = new Action();
                    newA.ActionCmd = "hide";
                    newActions[0] = newA;
                }

                newSC.Actions = newActions;

                m_shortcutList[1] = newSC;
            }

            // Const 2
            {
                Shortcut newSC = new Shortcut();
                newSC.Caption = "Log Out";
                newSC.Type = "hotkey";
                newSC.HotKey = "Ctrl + Shift + L";
                // 17 and 16 are Ctrl and Shift, as in the blocks below, and 76 is the code of the
                // letter L.
                newSC.HotKeyVk = "17 + 16 + 76";
                newSC.HotClickType = "None";
                newSC.HotClickKeyDown = "None";
                newSC.HotClickDelay = 1000;
                newSC.HotZonePos = "None";
                newSC.HotZoneDelay = 100;
                newSC.HotZoneSize = 4;

                Action[] newActions = new Action[1];
                {
                    Action newA = new Action();
                    newA.ActionCmd = "logout";
                    newActions[0] = newA;
                }

                newSC.Actions = newActions;

                m_shortcutList[2] = newSC;
            }

            // Const 3
            {
                Shortcut newSC = new Shortcut();
                newSC.Caption = "Display";
                newSC.Type = "hotkey";
                newSC.HotKey = "Ctrl + Shift + D";
                newSC.HotKeyVk = "17 + 16 + 68";
                newSC.HotClickType = "None";
                newSC.HotClickKeyDown = "None";
                newSC.HotClickDelay = 1000;
                newSC.HotZonePos = "None";
                newSC.HotZoneDelay = 100;
                newSC.HotZoneSize = 4;

                Action[] newActions = new Action[1];
                {
                    Action newA = new Action();
                    newA.ActionCmd = "display";
                    newActions[0] = newA;
                }

                newSC.Actions = newActions;

                m_shortcutList[3] = newSC;
            }

            // Const 4
            {
                Shortcut newSC = new Shortcut();
                newSC.Caption = "Run Program";
                newSC.Type = "hotkey";
                newSC.HotKey = "Ctrl + Shift + R";
                newSC.HotKeyVk = "17 + 16 + 82";
                newSC.HotClickType = "None";
                newSC.HotClickKeyDown = "None";
                newSC.HotClickDelay = 1000;
                newSC.HotZonePos = "None";
                newSC.HotZoneDelay = 100;
                newSC.HotZoneSize = 4;

                Action[] newActions = new Action[1];
                {
                    Action newA = new Action();
                    newA.ActionCmd = "run";
                    newActions[0] = newA;
                }

                newSC.Actions = newActions;

                m_shortcutList[4] = newSC;
            }

            // Const 5
            {
                Shortcut newSC = new Shortcut();
                newSC.Caption = "Data Clean";
                newSC.Type = "hotkey";
                newSC.HotKey = "Ctrl + Shift + C";
                newSC.HotKeyVk = "17 + 16 + 67";
                newSC.HotClickType = "None";
                newSC.HotClickKeyDown = "None";
                newSC.HotClickDelay = 1000;
                newSC.HotZonePos = "None";
                newSC.HotZoneDelay = 100;
                newSC.HotZoneSize = 4;

                Action[] newActions = new Action[1];
                {
                    Action newA = new Action();
                    newA.ActionCmd = "dataclean";
                    newActions[0] = newA;
                }

                newSC.Actions = newActions;

                m_shortcutList[5] = newSC;
            }
        }

        //  Properties
        public static Shortcut[] ShortcutList
        {
            // Returns the live array, not a copy, so a caller writing into an element changes the
            // table that every other caller and Enabled see.
            get
            {
                return m_shortcutList;
            }
            set
            {
                // There is no length or null check here. A null or shorter array is accepted and
                // only fails later, in Enabled or SetToDefaults.
                m_shortcutList = value;
            }
        }
    }
}
