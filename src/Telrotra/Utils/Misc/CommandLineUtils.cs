using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Telrotra.Utils.Misc
{
	/// <summary>
	/// Utilidades para argumentos de linha de comando.
	/// </summary>
	public static class CommandLineUtils
	{
		/// <summary>
		/// Argumentos da linha de comando.
		/// </summary>
		private static Dictionary<string, object> commandLineArguments = new Dictionary<string, object>();

		/// <summary>
		/// Argumentos passados pela linha de comando para a aplicação.
		/// </summary>
		public static IEnumerable<KeyValuePair<string, object>> CommandLineArguments
		{
			get
			{
				return commandLineArguments;
			}
		}

		/// <summary>
		/// Runs once, on first use of the class. Element 0 of GetCommandLineArgs is the executable
		/// path, which is kept only if it starts with "-".
		/// </summary>
		static CommandLineUtils()
		{
			var arguments = Environment.GetCommandLineArgs();
			for (int i = 0; i < arguments.Length; i++)
			{
				var arg = arguments[i];

				// Example: "-level 3 -dev" gives level = 3 (int) and dev = true. The "3" itself is
				// never stored as a key, because it doesn't start with "-".
				if (arg.StartsWith("-"))
				{
					var identifier = arg.Substring(1);

					// Parâmetros como '-dev' sem argumentos serão válidos e terão valor 'true'.
					object value = true;
					if (i + 1 < arguments.Length)
					{
						var next = arguments[i + 1];
						// A negative number counts as a flag. With "-offset -2", offset becomes
						// true and "2" becomes its own flag with value true.
						if (!next.StartsWith("-"))
						{
							value = Parse(next);
						}
					}

					// Repeated flags overwrite earlier ones: "-x 1 -x 2" leaves x = 2.
					Inject(identifier, value);
				}
			}
		}

		/// <summary>
		/// Faz o parse de uma string para o tipo que conseguir converter melhor.
		/// </summary>
		/// <param name="value">String a ser convertida.</param>
		/// <returns>O valor convertido de melhor forma.</returns>
		private static object Parse(string value)
		{
			// The order matters: "5" becomes int, "5.5" becomes float, "true" becomes bool, and
			// anything else stays a string. float.TryParse uses the invariant culture's decimal
			// separator, a dot.
			int intValue;
			if (int.TryParse(value, out intValue))
			{
				return intValue;
			}

			float floatValue;
			if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue))
			{
				return floatValue;
			}

			bool boolValue;
			if (bool.TryParse(value, out boolValue))
			{
				return boolValue;
			}

			return value;
		}

		/// <summary>
		/// Injeta manualmente um argumento durante a execução da aplicação.
		/// </summary>
		/// <param name="identifier">Identificador do argumento.</param>
		/// <param name="value">Valor do argumento.</param>
		public static void Inject(string identifier, object value)
		{
			// Overwrites an existing value, so runtime injection can replace a parsed argument.
			if (!commandLineArguments.ContainsKey(identifier))
			{
				commandLineArguments.Add(identifier, value);
			}
			else
			{
				commandLineArguments[identifier] = value;
			}
		}

		/// <summary>
		/// Retorna um argumento passado na linha de comando.
		/// </summary>
		/// <param name="identifier">Identificador do argumento.</param>
		/// <param name="value">Valor do argumento.</param>
		/// <returns>True se o argumento existe, false caso contrário.</returns>
		public static bool GetArgument(string identifier, out object value)
		{
			if (commandLineArguments.ContainsKey(identifier))
			{
				value = commandLineArguments[identifier];
				return true;
			}

			value = null;

			return false;
		}

		/// <summary>
		/// Retorna um argumento passado na linha de comando.
		/// </summary>
		/// <typeparam name="T">Tipo do valor do argumento.</typeparam>
		/// <param name="identifier">Identificador do argumento.</param>
		/// <param name="value">Valor do argumento.</param>
		/// <returns>True se o argumento existe, false caso contrário.</returns>
		public static bool GetArgument<T>(string identifier, out T value)
		{
			if (commandLineArguments.ContainsKey(identifier))
			{
				// This cast unboxes, so the type must match exactly. Asking for float when "-scale
				// 2" was stored as int throws InvalidCastException.
				value = (T)commandLineArguments[identifier];
				return true;
			}

			value = default(T);

			return false;
		}

		/// <summary>
		/// Retorna um argumento passado na linha de comando.
		/// </summary>
		/// <param name="identifier">Identificador do argumento.</param>
		/// <returns>Valor do argumento se achado, nulo caso contrário.</returns>
		public static object GetArgument(string identifier)
		{
			object value;
			GetArgument(identifier, out value);
			return value;
		}

		/// <summary>
		/// Retorna um argumento passado na linha de comando.
		/// </summary>
		/// <typeparam name="T">Tipo do valor do argumento.</typeparam>
		/// <param name="identifier">Identificador do argumento.</param>
		/// <returns>Valor do argumento se achado, nulo caso contrário.</returns>
		public static T GetArgument<T>(string identifier)
		{
			// Returns default(T) when the argument is missing, so an int 0 can't be told apart
			// from absence. A type mismatch still throws.
			T value;
			GetArgument(identifier, out value);
			return value;
		}
	}
}
