/*
 * A page to visit, given by its Id and its Url.
 */
namespace Obsalin
{
    public class LeadTarget
    {
        public string Id { get; set; }
        public string Url { get; set; }
    }
}
