/*
 * Mirrors each redaction edit into a native redaction control and into an in-memory RedactionState
 * that callers can read back. Each locked edit first calls the native control, then updates the
 * matching MaskState or KeyFrameState, sets IsUpdatedSinceLastRead so readers can tell the state
 * changed, and usually asks for a redraw. Once the controller is disposed, locked calls silently
 * do nothing. SetRedactionState replaces the whole state: it resets the native control and replays
 * masks and key frames into it.
 */
using System;
using System.Linq;

using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaEngine.Redaction.Data;
using MediaEngine_Intermediate_DirectShow;

namespace Telvonex.MediaEngine.Redaction
{
    internal class RedactionController : IRedactionController
    {
        private readonly RedactionControlProxyBridge redactionControl;
        private RedactionState redactionState;
        private bool isDisposed;
        /// <summary>
        /// Guards both the native control and redactionState; Dispose takes it too, so no edit can
        /// run part-way past disposal.
        /// </summary>
        private readonly object redactionLock = new object();

        public RedactionController(RedactionControlProxyBridge redactionControlProxyBridge)
        {
            Parameter.RequiresNotNull(redactionControlProxyBridge);

            redactionState = new RedactionState();

            redactionControl = redactionControlProxyBridge;
        }

        /// <summary>
        /// Returns the live instance that later edits mutate, not a snapshot, so callers see
        /// changes without calling again.
        /// </summary>
        public RedactionState RedactionState
        {
            get { return redactionState; }
        }

        /// <summary>
        /// Only raises the flag; the native control passed to the constructor is not disposed here.
        /// </summary>
        public void Dispose()
        {
            Log.Debug("Disposing");
            Synchronized(() =>
            {
                isDisposed = true;
            });
        }

        /// <summary>
        /// Unlike the other edits, this call takes no lock and ignores isDisposed.
        /// </summary>
        public void RedrawFrame()
        {
            redactionControl.RedrawFrame();
        }

        public void SetBackgroundMasking(MaskingEffect maskingEffect)
        {
            Synchronized(() =>
            {
                redactionControl.BackgroundMaskEffect = (int) maskingEffect;
                redactionState.BackgroundMaskingEffect = maskingEffect;
                redactionState.IsUpdatedSinceLastRead = true;
                redactionControl.RedrawFrame();
            });
        }

        /// <summary>
        /// Opacity is passed to the native control only; it is not recorded in redactionState and
        /// triggers no redraw.
        /// </summary>
        public void SetMaskingEffectOpacity(float opacity)
        {
            Synchronized(() =>
            {
                redactionControl.SetMaskingEffectOpacity(opacity);
            });
        }

        /// <summary>
        /// The mask id comes from the native control; after disposal the locked call returns
        /// default(int), which is 0, and nothing is created.
        /// </summary>
        public int CreateMask(MaskingEffect maskingEffect, bool hasEndPoint = false)
        {
            return Synchronized(() =>
            {
                int newId = redactionControl.CreateMask((int) maskingEffect);
                redactionControl.SetMaskHasEndPoint(newId, hasEndPoint);
                redactionState.MaskStates.Add(new MaskState
                                              {
                                                  Id = newId,
                                                  MaskingEffect = maskingEffect,
                                                  HasEndPoint = hasEndPoint
                                              });
                redactionState.IsUpdatedSinceLastRead = true;
                redactionControl.RedrawFrame();
                return newId;
            });
        }

        public void SetMaskEffect(int maskId, MaskingEffect maskingEffect)
        {
            Synchronized(() =>
            {
                // The native control is updated before the lookup, so if the mask is missing from
                // redactionState the native change still stands, but the flag and redraw are
                // skipped.
                redactionControl.SetMaskEffect(maskId, (int) maskingEffect);
                var maskState = redactionState.MaskStates.FirstOrDefault(x => x.Id == maskId);
                if (maskState == null)
                {
                    Log.Warn("Mask could not be found");
                    return;
                }
                maskState.MaskingEffect = maskingEffect;
                redactionState.IsUpdatedSinceLastRead = true;
                redactionControl.RedrawFrame();
            });
        }

        public void SetMaskHasEndPoint(int maskId, bool hasEndPoint)
        {
            Synchronized(() =>
            {
                redactionControl.SetMaskHasEndPoint(maskId, hasEndPoint);
                var maskState = redactionState.MaskStates.FirstOrDefault(x => x.Id == maskId);
                if (maskState == null)
                {
                    Log.Warn("Mask could not be found");
                    return;
                }
                maskState.HasEndPoint = hasEndPoint;
                redactionState.IsUpdatedSinceLastRead = true;
                redactionControl.RedrawFrame();
            });
        }

        /// <summary>
        /// Interpolation lives only in the native control: redactionState is not touched and its
        /// update flag is not set, so SetRedactionState cannot replay it.
        /// </summary>
        public void SetMaskInterpolation(int maskId, bool interpolate)
        {
            Synchronized(() =>
            {
                redactionControl.SetMaskInterpolation(maskId, interpolate);
                redactionControl.RedrawFrame();
            });
        }

        public void DeleteMask(int maskId)
        {
            Synchronized(() =>
            {
                redactionControl.DeleteMask(maskId);
                // RemoveAll drops every entry with this id; if none exists, the flag is still set
                // and the frame is still redrawn.
                redactionState.MaskStates.RemoveAll(x => x.Id == maskId);
                redactionState.IsUpdatedSinceLastRead = true;
                redactionControl.RedrawFrame();
            });
        }

        /// <summary>
        /// Convenience overload that always redraws.
        /// </summary>
        public void AddOrReplaceKeyFrame(int maskId, DateTime timestamp, double positionX, double positionY, double sizeX, double sizeY)
        {
            AddOrReplaceKeyFrame(maskId,timestamp,positionX,positionY,sizeX,sizeY,true);
        }

        public void AddOrReplaceKeyFrame(int maskId, DateTime timestamp, double positionX, double positionY, double sizeX, double sizeY, bool redrawFrame)
        {
            Synchronized(() =>
            {
                // The native side gets UTC ticks and single-precision floats, while redactionState
                // keeps the original DateTime and doubles.
                redactionControl.AddOrReplaceKeyFrame(maskId, timestamp.ToUniversalTime().Ticks, (float)positionX, (float)positionY, (float)sizeX, (float)sizeY);
                // The redraw happens before the state lookup, so it occurs even when the mask is
                // not tracked.
                if (redrawFrame)
                {
                    redactionControl.RedrawFrame();
                }
                var maskState = redactionState.MaskStates.FirstOrDefault(x => x.Id == maskId);
                if (maskState == null)
                {
                    Log.Warn("Mask could not be found");
                    return;
                }
                redactionState.IsUpdatedSinceLastRead = true;
                // DateTime equality compares ticks and ignores Kind. Example: adding a key frame
                // twice at 10:00:00 updates the first entry instead of adding a second one.
                var keyFrameState = maskState.KeyFrameStates.FirstOrDefault(x => x.TimeStamp == timestamp);
                if (keyFrameState != null)
                {
                    keyFrameState.PositionX = positionX;
                    keyFrameState.PositionY = positionY;
                    keyFrameState.SizeX = sizeX;
                    keyFrameState.SizeY = sizeY;
                }
                else
                {
                    maskState.KeyFrameStates.Add(new KeyFrameState {TimeStamp = timestamp, PositionX = positionX, PositionY = positionY, SizeX = sizeX, SizeY = sizeY });
                }
            });
        }

        public void DeleteKeyFrame(int maskId, DateTime timestamp)
        {
            Synchronized(() =>
            {
                redactionControl.DeleteKeyFrame(maskId, timestamp.ToUniversalTime().Ticks);
                var maskState = redactionState.MaskStates.FirstOrDefault(x => x.Id == maskId);
                if (maskState == null)
                {
                    Log.Warn("Mask could not be found");
                    return;
                }
                // Removes all key frames with an equal timestamp; the state flag is set even if
                // none matched.
                maskState.KeyFrameStates.RemoveAll(x => x.TimeStamp == timestamp);
                redactionState.IsUpdatedSinceLastRead = true;
                redactionControl.RedrawFrame();
            });
        }

        public void SetRedactionState(RedactionState newRedactionState)
        {
            Synchronized(() =>
            {
                redactionControl.ResetController();
                redactionControl.BackgroundMaskEffect = (int) newRedactionState.BackgroundMaskingEffect;
                foreach (var maskState in newRedactionState.MaskStates)
                {
                    // Masks are replayed by their stored ids through SetMaskEffect; CreateMask is
                    // not called.
                    redactionControl.SetMaskEffect(maskState.Id, (int) maskState.MaskingEffect);
                    redactionControl.SetMaskHasEndPoint(maskState.Id, maskState.HasEndPoint);
                    foreach (var keyFrameState in maskState.KeyFrameStates)
                    {
                        redactionControl.AddOrReplaceKeyFrame(maskState.Id, keyFrameState.TimeStamp.ToUniversalTime().Ticks, 
                                                              (float) keyFrameState.PositionX, (float) keyFrameState.PositionY,
                                                              (float) keyFrameState.SizeX, (float) keyFrameState.SizeY);
                    }
                }
                // The caller's object is adopted by reference, so later edits made here also
                // change it.
                redactionState = newRedactionState;
                redactionState.IsUpdatedSinceLastRead = true;
                redactionControl.RedrawFrame();
            });
        }

        /// <summary>
        /// The disposed check sits inside the lock, so an action either completes before Dispose
        /// takes the lock or is skipped afterwards.
        /// </summary>
        private void Synchronized(Action action)
        {
            lock (redactionLock)
            {
                if (isDisposed)
                {
                    return;
                }
                action.Invoke();
            }
        }

        private T Synchronized<T>(Func<T> work)
        {
            lock (redactionLock)
            {
                // After disposal the work is not run and default(T) is returned.
                return isDisposed ? default(T) : work.Invoke();
            }
        }
    }
}
