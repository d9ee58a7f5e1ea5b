// Stand-in for the phone: a console phone. Starts the app with the data folder named (default: a folder
// in the temp directory), prints its screen, then reads one command a line from standard input and prints
// what the phone shows after it. Ends at `quit` or the end of input; exit status 1 when the app crashed.
using PhoneHost;

var dataDir = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "quarovik-phone");
try
{
    var phone = Phone.Start(dataDir, echo: Console.Out);
    Console.WriteLine(phone.Screen);
    string line;
    while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
    {
        if (line.Trim().Length == 0 || line.TrimStart().StartsWith('#'))
        {
            continue;
        }

        Console.WriteLine("> " + line.Trim());
        try
        {
            Console.WriteLine(phone.Do(line));
        }
        catch (PhoneCommandException ex)
        {
            Console.WriteLine("?? " + ex.Message);
        }
    }

    phone.Quit();
    return 0;
}
catch (AppCrashedException ex)
{
    Console.WriteLine(ex.Message);
    return 1;
}
