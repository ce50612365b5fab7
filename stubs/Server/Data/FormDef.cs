// Part of the stand-in portal (stubs/Server); a record of data.json: a form or agreement, filled in on a web page this server serves at /forms/{Id}.
namespace StandInPortal.Data;

/// <summary>
/// A form or agreement, filled in on a web page this server serves at /forms/{Id}.
/// </summary>
public class FormDef
{
    public int Id { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// "form" or "agreement".
    /// </summary>
    public string Type { get; set; }
    public bool CanSkip { get; set; }
    public bool NoOnline { get; set; }
    /// <summary>
    /// The question or the agreement text.
    /// </summary>
    public string Text { get; set; }
}
