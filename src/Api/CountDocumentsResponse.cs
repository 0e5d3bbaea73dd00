namespace Cyriren.Search.Api;

/// <summary>
/// Result of countDocuments. The count is an int, so it is limited to Int32.MaxValue.
/// </summary>
class CountDocumentsResponse
{
    //Количество документов, содержащик токены, удовлетворяющие условиям
    public int DocumentsCount { get; set; }
}
