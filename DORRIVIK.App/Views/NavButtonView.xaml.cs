/*
 * A navigation button control whose image, text, command and command parameter are bindable
 * properties. The constructor points the loaded content's bindings at the control itself, so the
 * XAML template reads these properties while callers bind them from their own context.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORRIVIK.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavButtonView : Xamarin.Forms.ContentView
    {
        /// <summary>
        /// Typed as object with a null default, so whatever value a caller binds is stored without
        /// conversion.
        /// </summary>
        public static readonly BindableProperty NavImageProperty = BindableProperty.Create(
            propertyName: "NavImage",
            returnType: typeof(object),
            declaringType: typeof(NavButtonView),
            defaultValue: default(object));

		/// <summary>
		/// Shown until a caller sets or binds NavText.
		/// </summary>
		public static readonly BindableProperty NavTextProperty = BindableProperty.Create(
			propertyName: "NavText",
			returnType: typeof(string),
			declaringType: typeof(NavButtonView),
			defaultValue: "Nav Text");

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            propertyName: "Command",
            returnType: typeof(ICommand),
            declaringType: typeof(NavButtonView),
            defaultValue: default(ICommand));

        /// <summary>
        /// The tap gesture binds to "CommandParameter", so this propertyName must stay
        /// "CommandParameter".
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
            propertyName: "CommandParameter",
            returnType: typeof(object),
            declaringType: typeof(NavButtonView),
            defaultValue: default(object));

        public object NavImage
        {
            get { return GetValue(NavImageProperty); }
            set
            {
                SetValue(NavImageProperty, value);
                // SetValue already notifies when the value changes; this raises the notification
                // again, even for an unchanged value.
                OnPropertyChanged(nameof(NavImage));
            }
        }

		public string NavText
		{
			get { return (string)GetValue(NavTextProperty); }
			set
			{
				SetValue(NavTextProperty, value);
				OnPropertyChanged(nameof(NavText));
			}
		}

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            // Unlike NavImage and NavText, only SetValue's own change notification is raised here.
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public NavButtonView()
        {
            InitializeComponent();
            
            // Must follow InitializeComponent, which loads Content. Setting the context on Content
            // rather than on the control leaves the control's own BindingContext inherited, so
            // caller bindings still resolve against the caller's source.
            Content.BindingContext = this;
        }

        private void TapGR_OnTapped(object sender, System.EventArgs e)
        {
        }
    }
}
