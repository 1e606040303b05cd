using System.Runtime.CompilerServices;

// The airtightness settings moved with the logger into VALBERA.App.DataLogger, where both apps
// reach them; a settings file saved before names this assembly in its "$type" (LoggerConfig is
// written with TypeNameHandling.All), and this forward keeps it loading.
[assembly: TypeForwardedTo(typeof(VALBERA.App.Airtightness.LoggerEntity.LoggerConfig))]
