/*
 * Appends word-wrapped lines to a list supplied through Init. WrapString asks the text object to
 * split a string at the stored maximum width and adds each resulting line in order, so Init must
 * run before any wrapping.
 */
using System.Collections.Generic;

internal class PhraseWordWrapper
{
    public const int PHRASEPROP_CLRID_0 = 0;

    private List<string> _pVecPhrases;
    private AADrawText _pDrawText;
    private int _nMaxWidth;

    public PhraseWordWrapper()
    {
        _pVecPhrases = null;
        _pDrawText = null;
        _nMaxWidth = 0;
    }

    public void Init(List<string> pVecPhrasesWordWrapped, AADrawText pDrawText, int maxwidth)
    {
        _pVecPhrases = pVecPhrasesWordWrapped;
        _pDrawText = pDrawText;
        _nMaxWidth = maxwidth;
    }

    public void ClearPhrases()
    {
        // This empties the caller's own list, since the wrapper holds a reference to it and not a
        // copy.
        if (_pVecPhrases != null) _pVecPhrases.Clear();
    }
    public void WrapString(string s)
    {
        List<string> pVec = _pDrawText.GetWordWrappedLines(s, _nMaxWidth);

        foreach (string str in pVec)
            _pVecPhrases.Add(str);
    }
}
