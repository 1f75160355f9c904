/*
 * Receives one progress value; the tests expect values from 0 to 100.
 */
namespace CYSAREX.Foundation
{
    public delegate void ProgressEventHandler(double value);
}
