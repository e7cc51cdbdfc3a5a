/*
 * Wraps every item in a new ResizableContentControl and watches each container's IsSelected. When
 * one becomes selected, it is raised above its siblings and every other generated container is
 * deselected. The watch is removed when a container unloads and added again when it loads.
 */
namespace CameraCompanion.Common.UI.Controls.Resizable
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    internal sealed class ResizableItemsControl : ItemsControl
    {
        /// <summary>
        /// One descriptor serves all containers. Its value-changed subscriptions must be removed
        /// explicitly, which the Unloaded handler does.
        /// </summary>
        private readonly DependencyPropertyDescriptor isSelectedDependencyPropertyDescriptor =
            DependencyPropertyDescriptor.FromProperty(ResizableContentControl.IsSelectedProperty, typeof(ResizableContentControl));

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return false;
        }

        /// <summary>
        /// Each new container is subscribed to IsSelected changes and to its own Unloaded event,
        /// which starts the unload and reload cycle below.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            var element = new ResizableContentControl();

            element.Unloaded += ResizableContentControlOnUnloaded;
            this.isSelectedDependencyPropertyDescriptor.AddValueChanged(element, OnSelectionChanged);

            return element;
        }

        /// <summary>
        /// Only a change to true acts. Deselecting the others sets their IsSelected to false, which
        /// re-enters here and returns at once.
        /// </summary>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            if (sender is not ResizableContentControl resizableContentControl)
            {
                return;
            }

            if (!resizableContentControl.IsSelected)
            {
                return;
            }

            this.BringToFrontAndDeselectOtherControls(resizableContentControl);
        }

        /// <summary>
        /// Unsubscribes while the container is unloaded and waits for Loaded, where each step is
        /// reversed, so each container has one subscription per loaded period.
        /// </summary>
        private void ResizableContentControlOnUnloaded(object sender, RoutedEventArgs e)
        {
            if (sender is not ResizableContentControl resizableContentControl)
            {
                return;
            }

            this.isSelectedDependencyPropertyDescriptor.RemoveValueChanged(resizableContentControl, OnSelectionChanged);
            resizableContentControl.Unloaded -= ResizableContentControlOnUnloaded;
            resizableContentControl.Loaded += ResizableContentControlOnLoaded;
        }

        private void ResizableContentControlOnLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is not ResizableContentControl resizableContentControl)
            {
                return;
            }

            resizableContentControl.Loaded -= ResizableContentControlOnLoaded;
            this.isSelectedDependencyPropertyDescriptor.AddValueChanged(resizableContentControl, OnSelectionChanged);
            resizableContentControl.Unloaded += ResizableContentControlOnUnloaded;
        }

        /// <summary>
        /// The selected container gets z-index 1 and all others 0, so it is drawn above its
        /// siblings in the items panel.
        /// </summary>
        private void BringToFrontAndDeselectOtherControls(UIElement element)
        {
            foreach (var contentControl in GetContentControls())
            {
                if (element == contentControl)
                {
                    Panel.SetZIndex(contentControl, 1);
                }
                else
                {
                    contentControl.IsSelected = false;
                    Panel.SetZIndex(contentControl, 0);
                }
            }
        }

        /// <summary>
        /// Skips items whose container has not been generated, because ContainerFromIndex returns
        /// null for them.
        /// </summary>
        private IEnumerable<ResizableContentControl> GetContentControls()
        {
            for (var i = 0; i < Items.Count; i++)
            {
                if (ItemContainerGenerator.ContainerFromIndex(i) is ResizableContentControl contentControl)
                {
                    yield return contentControl;
                }
            }
        }
    }
}
