/*
 * Shows a list of OptionItem entries as a sub-menu and keeps exactly the tapped entry marked
 * active. Setting Options copies the list into Opciones and rebinds the collection's ItemsSource.
 * A tap clears IsActive on every entry in Opciones, sets the tapped one, swaps the background
 * image and then raises OptionSelectionChanged.
 */
using System;
using System.Collections.Generic;
using IntranetAlvatec.Classes;
using IntranetAlvatec.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Templates
{
  public class OptionItem
  {
    public string Nombre { get; set; }
    public string Tag { get; set; }
    public bool IsActive { get; set; }
  }

  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class OptionsSubMenu : StackLayout
  {
    private Label lastElement;
    public static readonly BindableProperty OptionsProperty = BindableProperty.Create("Options", typeof(List<OptionItem>), typeof(Grid), new List<OptionItem>(), BindingMode.OneWay, null, HandlePropertyChanged);
    public List<OptionItem> Options
    {
      get => (List<OptionItem>) GetValue(OptionsProperty);
      set => SetValue(OptionsProperty, value);
    }

    private static void HandlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
      List<OptionItem> newOptions = (List<OptionItem>) newValue;
      List<OptionItem> oldOptions = (List<OptionItem>) oldValue;

      // Assigning the same list reference again does nothing.
      if (newOptions == oldOptions)
        return;

      OptionsSubMenu control = (OptionsSubMenu) bindable;
      control.Opciones = newOptions;

      // A null list still sets Opciones to null, but the previous ItemsSource binding stays in
      // place.
      if (newOptions != null)
        control.collection.SetBinding(ItemsView.ItemsSourceProperty, new Binding
        {
          Source = newOptions
        });
    }

    private List<OptionItem> _opciones;
    public List<OptionItem> Opciones
    {
      get => _opciones;
      set
      {
        _opciones = value;
        OnPropertyChanged("Opciones");
      }
    }

    public event EventHandler<TappedEventArgs> OptionSelectionChanged;

    public OptionsSubMenu()
    {
      InitializeComponent();
      if (Opciones != null)
        Opciones[0].IsActive = true;

      // Binds the collection to whatever Options holds at construction; later changes rebind
      // through HandlePropertyChanged.
      collection.SetBinding(ItemsView.ItemsSourceProperty, new Binding {Source = Options});
    }

    private void Opciones_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
    }

    private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
      try
      {
        // The gesture's parameter must be the OptionItem; any other type throws, the catch logs
        // it, and no event is raised.
        OptionItem item = (OptionItem) ((TappedEventArgs) e).Parameter;
        Opciones.Update(x => x.IsActive = false);
        item.IsActive = true;
        // Tapping the first entry shows menu_left; tapping any other entry shows menu_right.
        if (Opciones[0].IsActive)
          bgImage.Source = ImageSource.FromFile("menu_left");
        else
          bgImage.Source = ImageSource.FromFile("menu_right");

        OptionSelectionChanged?.Invoke(sender, e as TappedEventArgs);
      }
      catch (Exception exception)
      {
        Logger.Current.WriteException(exception);
      }
    }
  }
}
