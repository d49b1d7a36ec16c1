/*
 * Person data record; XM is tagged Column("Name"), and Sex uses the two-valued SexEnum.
 */
using SeldaVel;

namespace Test
{
    public class Person
    {
        [Column("Name")]
        public string XM { get; set; }
        public int Age { get; set; }
        public SexEnum Sex { get; set; }
    }

    public enum SexEnum
    {
        GG = 0,
        MM = 1
    }
}
