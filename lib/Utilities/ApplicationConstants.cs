namespace Torritix.DordeTor.Client.Utilities
{
    /// <summary>
    /// Language codes the product's user interface is offered in. Each read returns a new array,
    /// so callers cannot change the lists.
    /// </summary>
    public static class ApplicationConstants
    {
        /// <summary>
        /// Languages of the consumer product.
        /// </summary>
        public static string[] SupportedLanguages =>
        [
            "en-US", "de-DE", "es-ES", "fr-FR", "it-IT", "ja-JP", "ko-KR", "nl-NL", "pt-BR", "zh-CN", "zh-TW"
        ];

        /// <summary>
        /// Languages of the commercial product.
        /// </summary>
        public static string[] SupportedLanguagesCommercial =>
        [
            "en-US", "de-DE", "es-ES", "fr-FR", "ja-JP", "zh-CN"
        ];
    }
}
