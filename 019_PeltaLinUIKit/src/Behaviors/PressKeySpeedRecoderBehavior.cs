/*
 * Times key presses on an element to judge whether keys arrive at scanning-gun speed.
 * PreviewKeyDown appends an entry with its down time, and PreviewKeyUp stamps the up time onto the
 * latest matching entry. IsScanningGunInput compares those times against a 25 ms threshold. All
 * three share _pressKeyQueue, which keeps every entry in arrival order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.UIKit.Behaviors;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace PeltaLin.UIKit.Behaviors
{
    public class PressKeySpeedRecoderBehavior : FrameworkElementBehavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewKeyDown += AssociatedObjectPreviewKeyDownHandler;
            AssociatedObject.PreviewKeyUp += AssociatedObjectPreviewKeyUpHandler;
        }

        private void AssociatedObjectPreviewKeyDownHandler(object sender, KeyEventArgs e)
        {
            var now = DateTime.Now;
            // Each KeyDown adds a new entry, auto-repeats included, so a held key leaves several
            // entries.
            _pressKeyQueue.Add(new PressKeyInfo()
            {
                Key = e.Key,
                KeyDownTime = now
            });
        }

        private void AssociatedObjectPreviewKeyUpHandler(object sender, KeyEventArgs e)
        {
            var now = DateTime.Now;
            // If the key has no open entry, because none was recorded or the latest already has
            // its up time, the release is stored as a new up-only entry.
            var key = _pressKeyQueue.LastOrDefault(o => o.Key == e.Key);
            if (key == null)
            {
                _pressKeyQueue.Add(new PressKeyInfo()
                {
                    Key = e.Key,
                    KeyUpTime = now
                });
            }
            else
            {
                if (key.KeyUpTime != null)
                {
                    _pressKeyQueue.Add(new PressKeyInfo()
                    {
                        Key = e.Key,
                        KeyUpTime = now
                    });
                }
                else
                {
                    key.KeyUpTime = now;
                }
            }
        }

        /// <summary>
        /// Returns null when the key was never recorded. For a finished press, the hold time
        /// decides: down at 0 ms and up at 10 ms gives true, while up at 40 ms gives false.
        /// Otherwise the entry just before it in the list, of any key, is used. A down 10 ms after
        /// that entry's up, or 10 ms after its down, gives true. Larger gaps or missing times give
        /// null.
        /// </summary>
        public bool? IsScanningGunInput(Key key)
        {
            PressKeyInfo previousKey = null;
            var currentKey = _pressKeyQueue.LastOrDefault(o => o.Key == key);
            if (currentKey == null) return null;

            int index = _pressKeyQueue.IndexOf(currentKey);
            if (index > 0)
            {
                previousKey = _pressKeyQueue.ElementAt(index - 1);
            }

            // KeyUpTime must be strictly later than KeyDownTime. Equal stamps fall through to the
            // comparison with the neighbouring entry.
            if (currentKey.KeyDownTime != null && currentKey.KeyUpTime != null && currentKey.KeyUpTime > currentKey.KeyDownTime)
            {
                //current key pressed and released
                if (currentKey.KeyUpTime - currentKey.KeyDownTime < TimeSpan.FromMilliseconds(25))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (previousKey != null)
                {
                    if (previousKey.KeyUpTime != null && currentKey.KeyDownTime != null &&
                        currentKey.KeyDownTime > previousKey.KeyUpTime)
                    {
                        //current key initial pressed, and previous key was released
                        if (currentKey.KeyDownTime - previousKey.KeyUpTime < TimeSpan.FromMilliseconds(25))
                        {
                            return true;
                        }

                        return null;
                    }
                    else if (previousKey.KeyDownTime != null && currentKey.KeyDownTime != null &&
                             currentKey.KeyDownTime > previousKey.KeyDownTime)
                    {
                        //current pressed key and previous pressed key
                        if (currentKey.KeyDownTime - previousKey.KeyDownTime < TimeSpan.FromMilliseconds(25))
                        {
                            return true;
                        }

                        return null;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// One press. Either time may be missing, because up-only entries carry no down time.
        /// </summary>
        private class PressKeyInfo
        {
            public Key Key { get; set; }
            public DateTime? KeyDownTime { get; set; }
            public DateTime? KeyUpTime { get; set; }
        }

        private List<PressKeyInfo> _pressKeyQueue = new List<PressKeyInfo>();
    }
}
