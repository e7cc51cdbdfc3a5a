/*
 * Supplies a XAML value by resolving the given type through ServiceResolver. When it is used
 * inside a template or style setter, it returns itself so that evaluation is deferred until the
 * template is applied. It returns null in the designer and when no IProvideValueTarget is
 * available.
 */
namespace CameraCompanion.Common.UI.MarkupExtensions
{
	using System;
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Markup;
	using global::Common.DependencyInjection;

	internal class ProvideExtension : MarkupExtension
	{
		private readonly Type type;

		public ProvideExtension(Type type)
		{
			this.type = type;
		}

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			var targetProvider = serviceProvider as IProvideValueTarget;
			if (targetProvider == null)
			{
				return null;
			}

			// SharedDp is WPF's target object inside templates; returning the extension defers the
			// call to each real instance.
			if (targetProvider.TargetObject.GetType().FullName == "System.Windows.SharedDp")
			{
				return this;
			}

			if (targetProvider.TargetObject is DependencyObject target && DesignerProperties.GetIsInDesignMode(target))
			{
				return null;
			}

			return ServiceResolver.Resolve(this.type);
		}
	}
}
