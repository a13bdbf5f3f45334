/*
 * Checks PasswordValidation.IsValid on six samples: eight characters mixing lower case with a
 * digit, a capital or a '!' pass, while lower case alone, four characters, or lower case with '_'
 * fail.
 */
using Renvevik.App.Core.Common;
using Xunit;

namespace Renvevik.Tests
{
    public class PasswordValidationTests
    {
        [Theory]
        [InlineData("abcdefg1", true)]
        [InlineData("Abcdefgh", true)]
        [InlineData("abcdef!h", true)]
        [InlineData("abcdefgh", false)]
        [InlineData("Ab1!", false)]
        [InlineData("abcdefg_", false)]
        public void TwoClassesOfEightCharactersPass(string password, bool valid)
        {
            Assert.Equal(valid, PasswordValidation.IsValid(password));
        }
    }
}
