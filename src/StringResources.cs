namespace ZenviLia
{
    // The code's hidden string table. The real strings are hidden and not decoded here: each number
    // stands for itself, as text.
    internal static class StringResources
    {
        internal static string kr(int n) => n.ToString();
    }
}
