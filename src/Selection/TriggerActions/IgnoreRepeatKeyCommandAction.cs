/*
 * Trigger action that runs a bound command with its parameter but skips key events produced by
 * auto-repeat while a key is held, so a held key runs the command once.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Selection.TriggerActions
{
	public class IgnoreRepeatKeyCommandAction : TriggerAction<UIElement>
	{
		/// <summary>
		/// Registered as dependency properties so Command and CommandParameter can be set by
		/// binding in markup.
		/// </summary>
		public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(IgnoreRepeatKeyCommandAction), new PropertyMetadata(null));

		public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(IgnoreRepeatKeyCommandAction), new PropertyMetadata(null));

		public ICommand Command
		{
			get
			{
				return (ICommand)GetValue(CommandProperty);
			}
			set
			{
				SetValue(CommandProperty, value);
			}
		}

		public object CommandParameter
		{
			get
			{
				return GetValue(CommandParameterProperty);
			}
			set
			{
				SetValue(CommandParameterProperty, value);
			}
		}

		protected override void Invoke(object parameter)
		{
			KeyEventArgs keyEventArgs = parameter as KeyEventArgs;
			// Only a key event marked IsRepeat is dropped; any other parameter, including null or
			// non-key event arguments, lets the command run.
			if (keyEventArgs != null && keyEventArgs.IsRepeat)
			{
				return;
			}
			ICommand command = Command;
			if (command != null)
			{
				// The command receives CommandParameter, not the trigger's event arguments.
				command.Execute(CommandParameter);
			}
		}
	}
}
