using System;
using Apollo.Annotations;
using Apollo.NavigationBases;

namespace Apollo
{
    /// <summary>
    /// Carries the screen that became active. The screen is fixed at construction.
    /// </summary>
    public sealed class ActiveScreenChangedEventArgs : EventArgs
    {
        private readonly Screen _screen;

        public ActiveScreenChangedEventArgs(Screen screen)
        {
            _screen = screen;
        }

        public Screen NewScreen
        {
            [UsedImplicitly]
            get { return _screen; }
        }
    }
}
