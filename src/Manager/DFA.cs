using System.Collections.Generic;
using System.Text;
using UnityFramework.Resource;

/// <summary>
/// Word filter: the words of dfa.txt (one a line) in a tree of characters that the text is run
/// through once, longest match first.
/// </summary>
internal static class DFA
{
    class Node
    {
        public Dictionary<char, Node> Next = new Dictionary<char, Node>();
        public bool End;
    }

    static Node _root = new Node();

    public static void Load()
    {
        UFResource.ReqText(ResPathManager.GetResPath(string.Empty, "dfa.txt"), text =>
        {
            _root = new Node();
            foreach (string line in text.Split('\n'))
            {
                string word = line.Trim().ToLower();
                Node node = _root;
                foreach (char c in word)
                {
                    if (!node.Next.TryGetValue(c, out Node next))
                    {
                        node.Next[c] = next = new Node();
                    }
                    node = next;
                }
                node.End = word.Length > 0;
            }
        });
    }

    /// <summary>
    /// The text with every listed word replaced by stars; isLimit tells whether there was one.
    /// Case is ignored.
    /// </summary>
    public static string FilterWords(string text, out bool isLimit)
    {
        isLimit = false;
        StringBuilder sb = new StringBuilder(text);
        string lower = text.ToLower();
        for (int i = 0; i < lower.Length; i++)
        {
            Node node = _root;
            int end = -1;
            for (int j = i; j < lower.Length && node.Next.TryGetValue(lower[j], out node); j++)
            {
                if (node.End) { end = j; }
            }
            for (int j = i; j <= end; j++)
            {
                sb[j] = '*';
            }
            if (end >= 0)
            {
                isLimit = true;
                i = end;
            }
        }
        return sb.ToString();
    }
}
