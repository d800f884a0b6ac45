// Plays the phone's part: the start of the app on the Android stand-in.
// Data folder: the first argument, else env EVDEREN_DATA, else ./phone-data. Commands come one a line on stdin.
var dataDir = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("EVDEREN_DATA") ?? "phone-data";
// the screen is stdout; what the app itself writes to the console goes to stderr, as to a phone's log
var screen = Console.Out;
Console.SetOut(Console.Error);
var handset = new Phone.Handset(screen);
handset.Start(dataDir);
handset.Run(Console.In);
