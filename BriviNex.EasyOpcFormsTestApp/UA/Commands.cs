namespace BriviNex.EasyOpcFormsTestApp.UA
{
    internal static class Commands
    {
        /// <summary>
        /// Shows the challenge test form.
        /// </summary>
        internal static void ChallengeTest()
        {
            // The form is shown modeless, so this method returns at once.
            var form = new ChallengeTestForm();
            form.Show();
        }
    }
}
