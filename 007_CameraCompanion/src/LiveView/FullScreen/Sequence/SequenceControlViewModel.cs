/*
 * Runs a full-screen camera sequence that cycles through the non-empty cameras of a
 * rows-by-columns layout, using two view slots. CreateSequenceItems builds one item per camera
 * into a linked list. InitSequence puts the starting node in the first slot and its successor in
 * the second. A timer from StartTimer then calls SwitchSequenceItem, which flips the visible slot
 * and refills the hidden one with the next node, wrapping to the list head. OnLoaded must run
 * before the other public methods, because they dereference the slots and the list it fills.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive.Linq;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.LiveView.FullScreen.Private;
using CameraCompanion.LiveView.FullScreen.Sequence.Private;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings.Playback;
using static Telvonex.Core.Logging.Log;

namespace CameraCompanion.LiveView.FullScreen.Sequence;

internal class SequenceControlViewModel : ViewModelBase, ISequenceControlViewModel
{
    private readonly uint rows;
    private readonly uint columns;
    private readonly SequenceWindowCommands sequenceWindowCommands;
    private readonly IFullScreenSettingsService fullScreenSettingsService;
    private readonly IPreferHigherQualityVideoSetting preferHigherQualityVideoSetting;
    /// <summary>
    /// Items are kept in grid order in a linked list, so advancing past the last node can wrap back
    /// to First.
    /// </summary>
    private readonly LinkedList<ISequenceItemControlViewModel> sequenceItems = new();
    private readonly Func<SequenceItemParameters, ISequenceItemControlViewModel> sequenceItemProvider;
    private readonly Func<Action, ISequenceTimer> sequenceTimerProvider;

    private ISequenceTimer? sequenceTimer;
    /// <summary>
    /// This is the node whose item sits in the slot that is currently hidden; each switch advances
    /// from it.
    /// </summary>
    private LinkedListNode<ISequenceItemControlViewModel>? sequenceItem;

    public SequenceControlViewModel(SequenceControlViewModelParameters parameters,
        Func<SequenceItemParameters, ISequenceItemControlViewModel> sequenceItemProvider,
        IFullScreenSettingsService fullScreenSettingsService,
        IPreferHigherQualityVideoSetting preferHigherQualityVideoSetting,
        Func<Action, ISequenceTimer> sequenceTimerProvider)
    {
        Parameter.RequiresNotNull(parameters);

        this.sequenceItemProvider = sequenceItemProvider;
        this.fullScreenSettingsService = fullScreenSettingsService;
        this.preferHigherQualityVideoSetting = preferHigherQualityVideoSetting;
        this.sequenceTimerProvider = sequenceTimerProvider;
        sequenceWindowCommands = parameters.SequenceWindowCommands;
        rows = parameters.Rows;
        columns = parameters.Columns;
    }

    public IEnumerable<ISequenceItemControlViewModel> SequenceItems => sequenceItems;

    public ISequenceItemControlViewModel? FirstSequenceItem
    {
        get => Get<ISequenceItemControlViewModel?>();
        private set => Set(value);
    }

    public ISequenceItemControlViewModel? SecondSequenceItem
    {
        get => Get<ISequenceItemControlViewModel?>();
        private set => Set(value);
    }

    public bool IsShowingFirstSequenceItem
    {
        get => Get<bool>();
        private set => Set(value);
    }

    /// <summary>
    /// This is the item in whichever slot is visible; ChangeStreamQuality uses it to resume at the
    /// same camera.
    /// </summary>
    private ISequenceItemControlViewModel? CurrentItem =>
        IsShowingFirstSequenceItem ? FirstSequenceItem : SecondSequenceItem;

    public void ChangeStretchMode(bool isStretching)
    {
        // The slots are dereferenced without a check, so this throws if called before InitSequence
        // has filled them.
        FirstSequenceItem!.IsStretchingVideo = isStretching;
        SecondSequenceItem!.IsStretchingVideo = isStretching;
        foreach (var sequenceItem in SequenceItems)
        {
            sequenceItem.IsStretchingVideo = isStretching;
        }
    }

    public void ChangeStreamQuality()
    {
        // The timer is stopped first so that no tick runs against items that are about to be
        // disposed.
        StopTimer();

        // The visible item is captured before disposal. The rebuilt items take the new quality
        // from GetStreamProfileQuality, and the sequence restarts at the item with the same
        // CameraId. First throws if no rebuilt item has that camera.
        var currentItem = CurrentItem;
        DisposeSequenceItems();
        CreateSequenceItems();

        var first = SequenceItems.First(item => item.CameraId == currentItem!.CameraId);
        var firstSequenceItemNode = sequenceItems.Find(first);
        InitSequence(firstSequenceItemNode);
    }

    #region IDialogViewModelBase

    public override void OnLoaded()
    {
        base.OnLoaded();

        CreateSequenceItems();
        InitSequence();
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();

        DisposeSequenceItems();
        StopTimer();
    }

    #endregion

    private void CreateSequenceItems()
    {
        Debug("Create sequence items for the sequence, rows:{0}, columns:{1}", rows, columns);
        var cameras = fullScreenSettingsService.GetCameras(rows, columns).ToList();
        // itemNumber counts grid positions, including skipped EmptyCamera entries. For example,
        // cameras [A, Empty, B, C] give items numbered 0, 2 and 3.
        for (uint itemNumber = 0; itemNumber < cameras.Count; itemNumber++)
        {
            var camera = cameras[(int)itemNumber];
            if (camera is EmptyCamera)
            {
                continue;
            }

            var parameters = new SequenceItemParameters(GetStreamProfileQuality(),
                sequenceWindowCommands, camera, rows, columns, itemNumber);
            sequenceItems.AddLast(sequenceItemProvider(parameters));
        }
    }

    private void DisposeSequenceItems()
    {
        foreach (var item in sequenceItems)
        {
            item.Dispose();
        }

        // The list is cleared after disposal so that CreateSequenceItems appends to an empty list
        // instead of after disposed items.
        sequenceItems.Clear();
    }

    /// <summary>
    /// This needs at least one item, since sequenceItems.First is dereferenced. With a single item,
    /// Next is null and the wrap returns First, so both slots hold the same item.
    /// </summary>
    [MemberNotNull(nameof(FirstSequenceItem), nameof(SecondSequenceItem))]
    private void InitSequence(
        LinkedListNode<ISequenceItemControlViewModel>? firstItem = null)
    {
        // StartTimer replaces the field without stopping the previous timer, so any running timer
        // is stopped here first.
        StopTimer();
        sequenceItem = firstItem ?? sequenceItems.First;

        FirstSequenceItem = sequenceItem!.Value;
        sequenceItem = sequenceItem!.Next ?? sequenceItem!.List!.First;
        SecondSequenceItem = sequenceItem!.Value;

        IsShowingFirstSequenceItem = true;

        StartTimer();
    }

    private void StopTimer()
    {
        sequenceTimer?.Stop();
    }

    [MemberNotNull(nameof(sequenceTimer))]
    private void StartTimer()
    {
        // Each start creates a fresh timer from the provider, bound to SwitchSequenceItem.
        sequenceTimer = sequenceTimerProvider(SwitchSequenceItem);
        sequenceTimer.Start();
    }

    private void SwitchSequenceItem()
    {
        // While either slot has its context menu open, the tick is skipped; the slots and the node
        // stay unchanged until a later tick.
        if (FirstSequenceItem!.IsContextMenuOpen || SecondSequenceItem!.IsContextMenuOpen)
        {
            return;
        }

        // Visibility flips first, then the next node loads into the slot just hidden, so the
        // visible item is never swapped in place. With A, B, C: the start is First=A, Second=B,
        // showing first. Tick 1 shows B and loads C into First. Tick 2 shows C and loads A into
        // Second.
        IsShowingFirstSequenceItem = !IsShowingFirstSequenceItem;

        sequenceItem = sequenceItem!.Next ?? sequenceItem!.List!.First;

        if (IsShowingFirstSequenceItem)
        {
            SecondSequenceItem = sequenceItem!.Value;
        }
        else
        {
            FirstSequenceItem = sequenceItem!.Value;
        }
    }

    private StreamProfileQuality GetStreamProfileQuality()
    {
        // The persisted preference maps true to High and false to Low. It is read each time items
        // are created.
        return preferHigherQualityVideoSetting.Value ? StreamProfileQuality.High : StreamProfileQuality.Low;
    }
}
