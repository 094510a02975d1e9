/*
 * Carries optional details for a customer supplied along with a new chat.
 */
namespace SyvoRa.Model
{
    public class NewCustomer
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string ProfileUrl { get; set; }
        public string Locale { get; set; }
        public string Gender { get; set; }
    }
}
