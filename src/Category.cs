/*
 * Holds one puzzle category's int id, name and thumbnail URL. The parameterless constructor leaves
 * all three at their defaults for the setters to fill.
 */
namespace JigsawPuzzlesPro
{
    public class Category
    {
        public int Id { get; set; }
        public string ThumbnailUrl { get; set; }
        public string Name { get; set; }

        public Category(int id, string thumbnailUrl, string name)
        {
            Id = id;
            Name = name;
            ThumbnailUrl = thumbnailUrl;
        }

        public Category()
        { }
    }
}
