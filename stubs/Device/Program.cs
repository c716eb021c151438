// Stands in for the phone (an Android device and its host): the console. It starts the app, prints the screen, then
// runs one command a line from standard input and prints the screen after each, until `quit` or the end of input.
using ElroTor.Device;

using var phone = new Phone();
phone.Start();
Console.WriteLine(phone.Screen());
string line;
while (!phone.Quit && (line = Console.ReadLine()) != null)
{
	if (string.IsNullOrWhiteSpace(line)) continue;
	Console.WriteLine("> " + line);
	try { phone.Run(line); }
	catch (Exception e) { Console.WriteLine("? " + ((e as System.Reflection.TargetInvocationException)?.InnerException ?? e).Message); }
	if (!phone.Quit) Console.WriteLine(phone.Screen());
}
return 0;
