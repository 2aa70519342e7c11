/*
 * Console example that takes a company and key from the command line, validates them, stores them
 * as the license and reads them back. It then mocks ICalculator and prints what Add returns. It
 * exits with 1 when the details are rejected and with 0 otherwise.
 */
using System;
using IsolatorPP.Configuration;
using TypeMock.Generic;

namespace Example
{
    public interface ICalculator
    {
        int Add(int a, int b);
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            // A missing argument becomes null, which IsLicenseDetailsValid rejects.
            string company = args.Length > 0 ? args[0] : null;
            string key = args.Length > 1 ? args[1] : null;
            if (!License.IsLicenseDetailsValid(company, key))
            {
                Console.WriteLine("Usage: Example COMPANY KEY (neither may be empty); no license was set");
                return 1;
            }

            Console.WriteLine(License.SetLicense(company, key));
            LicenseData license = License.GetLicenseData();
            Console.WriteLine("License read back: Company={0} Key={1}", license.Company, license.Key);

            ICalculator calculator = MockObject<ICalculator>.Create().Object;
            // The mock answers without real arithmetic, so the result is the int default, as the
            // interface mocks in the tests show.
            Console.WriteLine("Mocked ICalculator.Add(2, 3) returns {0}", calculator.Add(2, 3));
            return 0;
        }
    }
}
