/*
 * Holds fixed option lists of display strings for member-related choices: bank names, two cost
 * types and three member types. Each is a public static field, so every caller shares one mutable
 * list instance.
 */
namespace PriviTec
{
    public static class MemberExtension
    {
        /// <summary>
        /// Entries are kept in this order, so any code reading them by index depends on it.
        /// </summary>
        public static List<string> Banks = new List<string>()
        {
            "กรุงเทพ",
            "กสิกรไทย",
            "กรุงไทย",
            "กรุงศรี",
            "ธนชาต",
            "ซีไอเอ็มบี",
            "ทหารไทย",
            "ไทยพาณิชย์",
            "ทิสโก้",
            "เกียรตินาคิน",
            "ธอส.",
            "ธ.ก.ส.",
            "ออมสิน",
            "ยูโอบี",
            "สแตนดาร์ด ชาร์เตอร์ด",
            "ไทยเครดิต",
            "แลนด์ แอนด์ เฮ้า",
            "ซูมิโตโม มิตซุย",
            "ม",
            "ย่อย",
            "พัฒนาวิสาหกิจขนาดกลางและขนาดย่อมแห่งประเทศไทย",
            "อาคารสงเคราะห์",
            "อิสลามแห่งประเทศไทย"
        };
        public static List<string> CostType = new List<string>()
        {
            "ค่าใช้จ่าย",
            "สินทรัพย์"
        };
        public static List<string> MemberType = new List<string>()
        {
            "ลูกค้า",
            "ซัพพลายเออร์",
            "พนักงาน"
        };
    }
}
