using System.Text;

namespace PhoneHost;

/// <summary>
/// One thing on the screen as the phone reads it: a line of text, the texts a finger can find it
/// by, what a tap on it does (if it takes taps), and what it holds.
/// </summary>
public sealed class ScreenNode
{
    public ScreenNode(string line, Element? element = null)
    {
        Line = line;
        Element = element;
    }

    /// <summary>What the screen shows for this node itself, without its children.</summary>
    public string Line { get; set; }

    public Element? Element { get; }

    public ScreenNode? Parent { get; private set; }

    public List<ScreenNode> Children { get; } = new();

    /// <summary>The texts this node shows or is known by (text, placeholder, AutomationId).</summary>
    public List<string> Names { get; } = new();

    /// <summary>What a finger on this node does; null when it takes no taps itself.</summary>
    public Func<string>? Tap { get; set; }

    /// <summary>The text of the label shown just before this input, picker or toggle, if any.</summary>
    public string? Label { get; set; }

    /// <summary>True for switches, check boxes and radio buttons (found by the label before them too).</summary>
    public bool IsToggle { get; set; }

    /// <summary>True for entries and editors (what <c>type</c> writes into).</summary>
    public bool IsInput { get; set; }

    /// <summary>True for pickers (what <c>pick</c> chooses in).</summary>
    public bool IsPicker { get; set; }

    /// <summary>Children are found by a finger but not printed (a button drawn over them prints their text).</summary>
    public bool HidesChildren { get; set; }

    /// <summary>True for an alert, popup or sheet the app waits on the user to answer.</summary>
    public bool WaitsForUser { get; set; }

    public ScreenNode Add(ScreenNode child)
    {
        child.Parent = this;
        Children.Add(child);
        return child;
    }

    public IEnumerable<ScreenNode> DescendantsAndSelf()
    {
        yield return this;
        foreach (var child in Children)
        {
            foreach (var node in child.DescendantsAndSelf())
            {
                yield return node;
            }
        }
    }

    public IEnumerable<ScreenNode> Ancestors()
    {
        for (var node = Parent; node is not null; node = node.Parent)
        {
            yield return node;
        }
    }

    /// <summary>This node's line and the texts shown under it.</summary>
    public string Describe()
    {
        var texts = Children.Count == 0 ? new List<string>() : Texts().ToList();
        return texts.Count == 0 || Line.Contains('"') ? Line : $"{Line} {Quote(string.Join(" ", texts))}";
    }

    /// <summary>The texts this node shows, in order; the names of its images when it shows no text.</summary>
    public IEnumerable<string> Texts()
    {
        var texts = Shown(images: false).ToList();
        return texts.Count > 0 ? texts : Shown(images: true);
    }

    IEnumerable<string> Shown(bool images)
    {
        var own = Line.StartsWith("image ", StringComparison.Ordinal) == images ? Names.Take(1) : Enumerable.Empty<string>();
        return HidesChildren ? own : own.Concat(Children.SelectMany(child => child.Shown(images)));
    }

    public void Render(StringBuilder text, int indent)
    {
        if (Line.Length > 0)
        {
            text.Append(' ', indent * 2).AppendLine(Line);
            indent++;
        }
        if (HidesChildren)
        {
            return;
        }
        foreach (var child in Children)
        {
            child.Render(text, indent);
        }
    }

    public static string Quote(string? text) =>
        "\"" + (text ?? string.Empty).Replace("\r", string.Empty).Replace("\n", "\\n") + "\"";
}
