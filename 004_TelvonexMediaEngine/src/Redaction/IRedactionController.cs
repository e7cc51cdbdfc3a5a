/*
 * Contract for editing a stream's redaction, and the controller is disposable. CreateMask returns
 * the int id that every later mask call takes. Key frames belong to a mask and are keyed by
 * timestamp, so adding one at an existing timestamp replaces it.
 */
namespace Telvonex.MediaEngine.Redaction
{
    using System;
    using Telvonex.MediaEngine.Redaction.Data;

    /// <summary>
    /// Edits the redaction of a stream: the background masking and the masks with their key frames.
    /// </summary>
    public interface IRedactionController : IDisposable
    {
        RedactionState RedactionState { get; }

        void RedrawFrame();

        void SetBackgroundMasking(MaskingEffect maskingEffect);

        void SetMaskingEffectOpacity(float opacity);

        /// <summary>
        /// hasEndPoint defaults to false and can be changed later through SetMaskHasEndPoint.
        /// </summary>
        int CreateMask(MaskingEffect maskingEffect, bool hasEndPoint = false);

        void SetMaskEffect(int maskId, MaskingEffect maskingEffect);

        void SetMaskHasEndPoint(int maskId, bool hasEndPoint);

        void SetMaskInterpolation(int maskId, bool interpolate);

        void DeleteMask(int maskId);

        void AddOrReplaceKeyFrame(int maskId, DateTime timestamp, double positionX, double positionY, double sizeX, double sizeY);

        /// <summary>
        /// This overload also takes a redrawFrame flag.
        /// </summary>
        void AddOrReplaceKeyFrame(int maskId, DateTime timestamp, double positionX, double positionY, double sizeX, double sizeY, bool redrawFrame);

        void DeleteKeyFrame(int maskId, DateTime timestamp);

        void SetRedactionState(RedactionState newRedactionState);
    }
}
