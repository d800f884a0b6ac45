// Plays the phone's part: the start of the app on the Android stand-in (DESIGN.md "The start").
// Data folder: the first argument, else env EVDEREN_DATA, else ./phone-data. Commands come one a line on stdin.
var dataDir = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("EVDEREN_DATA") ?? "phone-data";
var handset = new Phone.Handset(Console.Out);
handset.Start(dataDir);
handset.Run(Console.In);
