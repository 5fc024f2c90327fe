namespace AppFramework.Core.Models.WebServices.Shared;

/// <summary>
/// A server answer that holds its rows in a named table.
/// </summary>
public class TableContainer<T>
{
    public ICollection<T> Table { get; set; }

    /// <summary>
    /// The rows of the detentions answer, which names its table Detention.
    /// </summary>
    public ICollection<T> Detention { get; set; }
}

/// <summary>
/// A server answer with two tables.
/// </summary>
public class TableContainer<T1, T2>
{
    public ICollection<T1> Table { get; set; }

    public ICollection<T2> Table1 { get; set; }
}
