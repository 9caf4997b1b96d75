/*
 * Carries the sheet that has just become active when the navigation layer announces an
 * active-sheet change.
 */
using System;
using Apollo.User_Controls;

namespace Apollo.NavigationBases
{
    public sealed class ActiveSheetChangedEventArgs : EventArgs
    {
        public Sheet NewSheet { get; }
        public ActiveSheetChangedEventArgs(Sheet sheet)
        {
            NewSheet = sheet;
        }
    }
}
