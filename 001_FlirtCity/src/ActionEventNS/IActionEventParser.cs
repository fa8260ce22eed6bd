using SimpleJSON;


namespace ActionEventNS
{
    /// <summary>
    /// Builds an ActionEvent from a SimpleJSON node.
    /// </summary>
    public interface IActionEventParser
    {
        /// <summary>
        /// Парсинг ивента по JSON-дате на выходе созданный ивент.
        ///
        /// Помните, что при парсинге нужно следить за достоверностью данных и требуемых полей в JSON!
        /// </summary>
        /// <returns>The parse.</returns>
        /// <param name="json">Json node with action event data.</param>
        ActionEvent Parse( JSONNode json );
    }
}
