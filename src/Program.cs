// The program's start (placeholder until the start issue).
internal static class Program
{
    private static void Main() => Host.Out = System.Console.Out;
}
