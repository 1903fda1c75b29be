/*
 * Lets the arrow keys move the system mouse cursor while the attached window gets keyboard input:
 * one pixel per step, or ten while either Alt key is held. A key-down with an arrow held moves the
 * cursor at once and starts a timer with a 250 ms first delay, and every tick after that moves it
 * again every 25 ms, much like key auto-repeat. Key state is read live from Keyboard.IsKeyDown
 * rather than from the event, so two arrows held together give a diagonal move. The timer stops on
 * a key-up that leaves no arrow held.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Threading;
using Cursor = System.Windows.Forms.Cursor;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using KeyEventHandler = System.Windows.Input.KeyEventHandler;

namespace Selection.UI
{
    class ArrowKeysToMousePositionBehavior : Behavior <System.Windows.Window>
    {
        /// <summary>
        /// Whether this timer is enabled is also the "already repeating" flag that the key-down
        /// handler checks.
        /// </summary>
        private DispatcherTimer _timer = new DispatcherTimer();

        private const int SmallPixelChange = 1;
        private const int LargePixelChange = 10;

        protected override void OnAttached()
        {
            if (AssociatedObject == null)
            {
                return;
            }

            AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
            AssociatedObject.PreviewKeyUp += AssociatedObject_PreviewKeyUp;

            _timer.Tick += _timer_Tick;
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            UpdateMousePositionFromArrowKeyState();

            // After the 250 ms first delay, each tick shortens the interval. Holding Right for
            // about one second with no Alt gives one immediate move plus roughly 31 tick moves, so
            // about 32 pixels.
            _timer.Interval = TimeSpan.FromMilliseconds(25);
        }

        private void UpdateMousePositionFromArrowKeyState()
        {
            // Mouse position is in pixels, so work with it as such
            System.Drawing.Point mouse = Cursor.Position;

            bool upDown = Keyboard.IsKeyDown(Key.Up);
            bool downDown = Keyboard.IsKeyDown(Key.Down);

            bool leftDown = Keyboard.IsKeyDown(Key.Left);
            bool rightDown = Keyboard.IsKeyDown(Key.Right);

            // Determine whether to use small or large changes (when alt is down)
            bool largeChange = Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt);
            // Example: Alt with Left moves X by -10 on each step.
            int pixelChange = largeChange ? LargePixelChange : SmallPixelChange;
            
            // Determine the y axis change
            if (upDown && !downDown)
            {
                // Opposite arrows cancel out: with Up and Down both held, Y stays the same.
                mouse.Y -= pixelChange;
            }
            else if (downDown && !upDown)
            {
                mouse.Y += pixelChange;
            }
            
            // Determine the x axis change
            if (leftDown && !rightDown)
            {
                mouse.X -= pixelChange;
            }
            else if (rightDown && !leftDown)
            {
                mouse.X += pixelChange;
            }

            // The cursor is written only when the position has changed, for example not when both
            // opposite arrows are held.
            if (Cursor.Position != mouse)
            {
                Cursor.Position = mouse;
            }
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject == null)
            {
                return;
            }

            AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown;
            AssociatedObject.PreviewKeyUp -= AssociatedObject_PreviewKeyUp;
        }

        private bool isAnyArrowKeyDown()
        {
            return (Keyboard.IsKeyDown(Key.Up)
                    || Keyboard.IsKeyDown(Key.Down)
                    || Keyboard.IsKeyDown(Key.Left)
                    || Keyboard.IsKeyDown(Key.Right));
        }

        private void AssociatedObject_PreviewKeyUp(object sender, KeyEventArgs e)
        {      
            // All four arrows are checked, so releasing one of two held arrows keeps the repeat
            // running.
            if (!isAnyArrowKeyDown())
            {
                _timer.Stop();
            }
        }


        private void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // if it's not enabled and we would track if enabled
            if (!_timer.IsEnabled && isAnyArrowKeyDown())
            {
                // The first move happens right away, before the timer's first delay.
                UpdateMousePositionFromArrowKeyState();

                _timer.Interval = TimeSpan.FromMilliseconds(250);
                _timer.Start();
            }
        }
    }
}
