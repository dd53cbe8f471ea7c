/*
 * Declares AudioProcessor, an empty class with an empty constructor.
 */
namespace KPO_Course
{
    class AudioProcessor
    {
        public AudioProcessor()
        {

        }

    }
}
