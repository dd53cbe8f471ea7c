/*
 * Declares AudioManager, an empty class that MainWindow only instantiates.
 */
using NAudio.Wave;
using System.Windows;

namespace KPO_Course
{
    class AudioManager
    {
        public AudioManager()
        {

        }

    }

}
