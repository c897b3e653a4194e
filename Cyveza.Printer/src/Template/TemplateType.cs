/*
 * Immutable holder for a template's id, language id, name and index, all set once by the
 * constructor.
 */
namespace Cyveza.Printer.Template
{
    public class TemplateType
    {
        public TemplateType(long id, long languageId, string name, int index)
        {
            Id = id;
            LanguageId = languageId;
            Name = name;
            Index = index;
        }

        public long Id { get; }
        public long LanguageId { get; }
        public string Name { get; }
        public int Index { get; }
    }
}
