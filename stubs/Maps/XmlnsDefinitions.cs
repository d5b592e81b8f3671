// Stand-in for Microsoft.Maui.Controls.Maps (not served here): only the members this app calls.
// Both namespaces are reached from XAML through xmlns:maps="http://schemas.microsoft.com/dotnet/2021/maui/maps".

[assembly: Microsoft.Maui.Controls.XmlnsDefinition("http://schemas.microsoft.com/dotnet/2021/maui/maps", "Microsoft.Maui.Controls.Maps")]
[assembly: Microsoft.Maui.Controls.XmlnsDefinition("http://schemas.microsoft.com/dotnet/2021/maui/maps", "Microsoft.Maui.Maps")]
