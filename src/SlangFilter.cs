using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Word filter for chat, board posts, notices and names. Each registered word is matched without
/// regard to case; filter masks every occurrence with its mask character repeated over the
/// word's length, match counts the registered words a text contains.
/// </summary>
public class SlangFilter
{
    private class Slang
    {
        public string word;
        public string mask;
    }

    private readonly List<Slang> mlst_Slang = new List<Slang>();

    /// <summary>Registers word; its occurrences are replaced by mask, once per character.</summary>
    public void addSlang(string word, string mask)
    {
        if (string.IsNullOrEmpty(word))
            return;
        word = word.Trim();
        if (word.Length == 0)
            return;
        Slang slang = new Slang();
        slang.word = word;
        slang.mask = mask ?? "*";
        mlst_Slang.Add(slang);
    }

    /// <summary>The text with every registered word masked.</summary>
    public string filter(string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;
        for (int i = 0; i < mlst_Slang.Count; i++)
        {
            Slang slang = mlst_Slang[i];
            int at = text.IndexOf(slang.word, StringComparison.OrdinalIgnoreCase);
            if (at < 0)
                continue;
            StringBuilder masked = new StringBuilder();
            for (int c = 0; c < slang.word.Length; c++)
                masked.Append(slang.mask);
            string replacement = masked.ToString();
            StringBuilder sb = new StringBuilder();
            int from = 0;
            while (at >= 0)
            {
                sb.Append(text, from, at - from);
                sb.Append(replacement);
                from = at + slang.word.Length;
                at = text.IndexOf(slang.word, from, StringComparison.OrdinalIgnoreCase);
            }
            sb.Append(text, from, text.Length - from);
            text = sb.ToString();
        }
        return text;
    }

    /// <summary>How many registered words occur in text (0 when it is clean).</summary>
    public int match(string text)
    {
        if (string.IsNullOrEmpty(text))
            return 0;
        int count = 0;
        for (int i = 0; i < mlst_Slang.Count; i++)
        {
            if (text.IndexOf(mlst_Slang[i].word, StringComparison.OrdinalIgnoreCase) >= 0)
                count++;
        }
        return count;
    }
}
